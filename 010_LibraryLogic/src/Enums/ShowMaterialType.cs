namespace Library.Logic.Enums
{
    /// <summary>
    /// Whether the material menu is shown; stored in the registry as "ShowMaterialMenu", Show (1)
    /// by default.
    /// </summary>
    public enum ShowMaterialType
    {
        Hide,
        Show
    }
}
