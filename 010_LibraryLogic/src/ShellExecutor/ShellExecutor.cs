using System.Diagnostics;

namespace Library.Logic.ShellExecutor;

/// <summary>
/// Opens paths and starts files the way the shell does, without waiting for them.
/// </summary>
public class ShellExecutor : IShellExecutor
{
    public void Execute(string uri)
    {
        Process.Start(new ProcessStartInfo(uri) { UseShellExecute = true });
    }

    public void Execute(string filename, string arguments)
    {
        Process.Start(new ProcessStartInfo(filename, arguments) { UseShellExecute = true });
    }
}
