/*
 * Keeps the version and texture subset of ItemCustomPropsDto, all nullable so unset values stay
 * null, with files typed as PersonalItemCustomPropsTextureFileDto.
 */
using Library.Domain.Models;

namespace Library.Domain.DTO
{
    public class PersonalItemCustomPropsDto
    {
        #region Properties

        public int? MaxVersion { get; set; }
        public int? TextureImageDepth { get; set; }
        public int? TextureImageWidth { get; set; }
        public int? TextureImageHeight { get; set; }
        public ItemTextureType? TextureType { get; set; }
        public PersonalItemCustomPropsTextureFileDto[] TextureFiles { get; set; }

        #endregion
    }
}
