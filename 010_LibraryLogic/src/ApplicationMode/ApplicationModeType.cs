namespace Library.Logic.ApplicationMode
{
    /// <summary>
    /// Viewing mode of the catalogue; each mode shows its own part of the items.
    /// </summary>
    public enum ApplicationModeType
    {
        Mode2D,
        Mode3D,
        MyItems,
        Moderation
    }
}
