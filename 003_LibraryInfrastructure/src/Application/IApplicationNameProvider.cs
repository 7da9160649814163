/*
 * Contract for supplying the application's name as a string through GetName.
 */
namespace Library.Infrastructure.Application
{
    public interface IApplicationNameProvider
    {
        string GetName();
    }
}
