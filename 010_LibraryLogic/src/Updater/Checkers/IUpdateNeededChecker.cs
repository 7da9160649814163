/*
 * Compares a current VersionInfo with an UpdateInfo and answers with a plain boolean.
 */
using Library.Logic.Updater.Models;
using Library.Services.ApplicationInfo.Models;

namespace Library.Logic.Updater.Checkers
{
    public interface IUpdateNeededChecker
    {
        bool CheckIsUpdateNeeded(VersionInfo current, UpdateInfo updateInfo);
    }
}
