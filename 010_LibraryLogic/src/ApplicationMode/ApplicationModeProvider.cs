namespace Library.Logic.ApplicationMode
{
    /// <summary>
    /// The program switches the mode; 3D is shown until it does.
    /// </summary>
    public class ApplicationModeProvider : IApplicationModeProvider
    {
        public ApplicationModeType ApplicationMode { get; set; } = ApplicationModeType.Mode3D;
    }
}
