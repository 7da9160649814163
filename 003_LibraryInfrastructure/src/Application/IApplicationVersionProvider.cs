/*
 * Contract for supplying the application's version as a string through GetVersion.
 */
namespace Library.Infrastructure.Application
{
    public interface IApplicationVersionProvider
    {
        string GetVersion();
    }
}
