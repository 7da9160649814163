/*
 * Describes one texture file: its name plus an optional sort position, image depth and texture
 * type, each null when unset.
 */
using Library.Domain.Models;

namespace Library.Domain.DTO
{
    public class ItemCustomPropsTextureFileDto
    {
        #region Properties

        public int? Sort { get; set; }
        public string FileName { get; set; }
        public int? ImageDepth { get; set; }
        public ItemTextureType? TextureType { get; set; }

        #endregion
    }    
}
