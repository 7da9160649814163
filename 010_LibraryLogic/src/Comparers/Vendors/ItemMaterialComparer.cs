/*
 * Orders ItemMaterial values by their translated names in the translation service's current
 * culture, ignoring case. Each name is looked up under the key ItemMaterial_<value> and stored in
 * a static cache keyed by culture and material, so all instances share it and later lookups of the
 * same pair reuse the stored text.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using Library.Domain.Models;
using Library.Logic.Localization;

namespace Library.Logic.Comparers.Vendors
{
    public class ItemMaterialComparer : IComparer<ItemMaterial>
    {
        private readonly ITranslationService _translationService;

        private static readonly ConcurrentDictionary<(CultureInfo, ItemMaterial), string> SavedTranslates =
            new ConcurrentDictionary<(CultureInfo, ItemMaterial), string>();

        public ItemMaterialComparer(ITranslationService translationService)
        {
            _translationService = translationService;
        }

        public int Compare(ItemMaterial x, ItemMaterial y)
        {
            return string.Compare(TranslateItemMaterial(x), TranslateItemMaterial(y),
                StringComparison.OrdinalIgnoreCase);
        }

        private string TranslateItemMaterial(ItemMaterial itemMaterial)
        {
            // The culture is read on every call, so after a culture change new entries are cached
            // rather than reusing text from the old culture.
            return SavedTranslates.GetOrAdd((_translationService.GetCulture(), itemMaterial),
                info => _translationService.Translate($"{nameof(ItemMaterial)}_{info.Item2}", info.Item1));
        }
    }
}
