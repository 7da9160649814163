/*
 * Asynchronously fetches UpdateInfo for an email, wrapped in TryResult.
 */
using System.Threading.Tasks;
using Library.Infrastructure;
using Library.Logic.Updater.Models;

namespace Library.Logic.Updater.Checkers
{
    public interface IUpdateChecker
    {
        Task<TryResult<UpdateInfo>> GetUpdateInfoAsync(string email);
    }
}
