/*
 * Contract for reporting the operating system name and processor name as strings.
 */
namespace Library.Infrastructure.OperationSystem
{
    public interface IOsInfoProvider
    {
        string GetName();

        string GetProcessorName();
    }
}
