namespace Library.Logic.ShellExecutor
{
    /// <summary>
    /// Opens paths and starts files through the shell.
    /// </summary>
    public interface IShellExecutor
    {
        /// <summary>
        /// Открывает указанный путь.
        /// </summary>
        void Execute(string uri);

        /// <summary>
        /// Запускает указанный файл.
        /// </summary>
        void Execute(string filename, string arguments);
    }
}
