/*
 * Holds optional extra properties of an item. Every member is a reference type or nullable, so a
 * missing value stays null instead of taking a default.
 */
using Library.Domain.Models;

namespace Library.Domain.DTO
{
    public class ItemCustomPropsDto
    {
        #region Properties

        public bool? IsImagesInProcessing { get; set; }
        public string DraftCreatedByUserId { get; set; }
        public string ExternalItemId { get; set; }
        public string ExternalItemLink { get; set; }
        public string ExternalAuthorLink { get; set; }
        public string SuggestedVendorName { get; set; }
        public string SuggestedVendorUrl { get; set; }
        public string SuggestedCategoryName { get; set; }
        public string RejectedDescription { get; set; }
        public int? MaxVersion { get; set; }
        public int? TextureImageDepth { get; set; }
        public int? TextureImageWidth { get; set; }
        public int? TextureImageHeight { get; set; }
        /// <summary>
        /// The item-level TextureType sits beside per-file TextureType values in TextureFiles, and
        /// both use ItemTextureType, whose Unknown is 0.
        /// </summary>
        public ItemTextureType? TextureType { get; set; }
        public ItemCustomPropsTextureFileDto[] TextureFiles { get; set; }

        #endregion
    }
}
