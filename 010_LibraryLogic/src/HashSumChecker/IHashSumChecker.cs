/*
 * Checks a file against a hash string and wraps the boolean outcome in a TryResult.
 */
using Library.Infrastructure;

namespace Library.Logic.HashSumChecker
{
    public interface IHashSumChecker
    {
        TryResult<bool> CheckFile(string file, string hash);
    }
}
