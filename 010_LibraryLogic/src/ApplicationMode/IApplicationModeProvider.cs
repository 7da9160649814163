namespace Library.Logic.ApplicationMode
{
    /// <summary>
    /// Holds the viewing mode the catalogue is currently shown in.
    /// </summary>
    public interface IApplicationModeProvider
    {
        ApplicationModeType ApplicationMode { get; }
    }
}
