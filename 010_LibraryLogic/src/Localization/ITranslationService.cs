/*
 * Extends ILanguageProvider with culture checking, setting and reading, and resource-key
 * translation with or without an explicit CultureInfo. A TryTranslate variant returns its text
 * through an out parameter.
 */
using System.Globalization;
using Library.Analytics.Providers;

namespace Library.Logic.Localization
{
    public interface ITranslationService : ILanguageProvider
    {
        bool ContainsCulture(CultureInfo culture);
        void SetCulture(CultureInfo culture);
        CultureInfo GetCulture();
        string Translate(string resourceKey);
        string Translate(string resourceKey, CultureInfo cultureInfo);
        bool TryTranslate(string resourceKey, out string result);
    }
}
