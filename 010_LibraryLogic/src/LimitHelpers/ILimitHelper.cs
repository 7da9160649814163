/*
 * Usage limit contract with CountInLimit, an asynchronous current count, writing and restoring one
 * use, and a LimitState check.
 */
using System.Threading.Tasks;

namespace Library.Logic.LimitHelpers
{
    public interface ILimitHelper
    {
        int CountInLimit { get; }
        Task<int> GetCurrentCountAsync();
        Task WriteOneUseAsync();
        Task RestoreOneUseAsync();
        Task<LimitState> IsLimitExpiredAsync();
    }
}
