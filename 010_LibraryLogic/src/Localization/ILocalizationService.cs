/*
 * Two asynchronous culture setters: one for a saved culture and one for a given CultureInfo.
 */
using System.Globalization;
using System.Threading.Tasks;

namespace Library.Logic.Localization
{
    public interface ILocalizationService
    {
        Task TrySetSavedCultureAsync();
        Task TrySetCultureAsync(CultureInfo culture);
    }
}
