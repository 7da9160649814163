/*
 * Answers with a plain boolean whether a version string is supported.
 */
namespace Library.Logic.MaxVersionChecker
{
    public interface IMaxVersionChecker
    {
        bool IsSupportedVersion(string version);
    }
}
