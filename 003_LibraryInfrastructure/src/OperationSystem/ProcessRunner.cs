using System.Diagnostics;

namespace Library.Infrastructure.OperationSystem
{
    /// <inheritdoc />
    public class ProcessRunner : IProcessRunner
    {
        /// <inheritdoc />
        public void Start(ProcessStartInfo startInfo)
        {
            // The returned Process is not kept, so the caller cannot wait on it or read its exit
            // code; its handle is released at once.
            Process.Start(startInfo)?.Dispose();
        }
    }
}
