/*
 * Mirrors ItemCustomPropsTextureFileDto member for member: one texture file with an optional sort
 * position, image depth and texture type.
 */
using Library.Domain.Models;

namespace Library.Domain.DTO
{
    public class PersonalItemCustomPropsTextureFileDto
    {
        #region Properties

        public int? Sort { get; set; }
        public string FileName { get; set; }
        public int? ImageDepth { get; set; }
        public ItemTextureType? TextureType { get; set; }

        #endregion
    }    
}
