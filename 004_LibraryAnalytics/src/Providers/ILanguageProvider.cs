/*
 * Supplies the current language as a plain string.
 */
namespace Library.Analytics.Providers
{
    public interface ILanguageProvider
    {
        string GetLanguage();
    }
}
