/*
 * Builds an image label whose bit depth appears only above 8: no type with depth 16 gives "16
 * bit", no type with depth 8 or null gives null.
 */
using Library.Domain.Models;

namespace Library.Logic.Helpers
{
    public static class ImageLabelHelper
    {

        public static string GetLabel(ItemTextureType? type, int? depth)
        {
            if (type == null && !(depth > 8)) return null;
            if (type == null) return $"{depth} bit";
            return depth > 8 ? $"{type} {depth} bit" : $"{type}";
        }
    }

}
