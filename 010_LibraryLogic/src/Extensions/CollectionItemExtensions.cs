/*
 * Returns a collection's translated name, or its stored name when any check fails. The checks are
 * that the name IsSignificant, the collection IsFixed, and the service finds a translation for the
 * prefixed key.
 */
using Library.Common;
using Library.Domain.Models;
using Library.Infrastructure.Extensions;
using Library.Logic.Localization;

namespace Library.Logic.Extensions;

public static class CollectionItemExtensions
{
    public static String GetTranslatedName(this CollectionItem collection, ITranslationService translationService)
    {
        if (!collection.Name.IsSignificant() ||
            !collection.IsFixed ||
            !translationService.TryTranslate(ConfigurationTokens.TranslateCollectionNamePrefix + collection.Name, out var translation))
        {
            return collection.Name;
        }

        return translation;
    }
}
