/*
 * Contract for starting an external process from a ProcessStartInfo.
 */
namespace Library.Infrastructure.OperationSystem
{
    using System.Diagnostics;

    public interface IProcessRunner
    {
        void Start(ProcessStartInfo startInfo);
    }
}
