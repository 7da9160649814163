/*
 * Builds an UpdateInfo from an UpdateResponse and a base URL string.
 */
using Library.Api.Update.Responses;
using Library.Logic.Updater.Models;

namespace Library.Logic.Updater.Builders
{
    public interface IUpdateInfoBuilder
    {
        UpdateInfo Build(UpdateResponse update, string baseUrl);
    }
}
