/*
 * Contract for obtaining a hardware identifier asynchronously, as a string.
 */
namespace Library.Infrastructure.Identity
{
    using System.Threading.Tasks;

    public interface IIdentityProvider
    {
        Task<string> GetHardwareIdAsync();
    }
}
