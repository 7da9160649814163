/*
 * Builds a VersionInfo from a version string.
 */
using Library.Services.ApplicationInfo.Models;

namespace Library.Logic.Updater.Builders
{
    public interface IVersionInfoBuilder
    {
        VersionInfo Build(string version);
    }
}
