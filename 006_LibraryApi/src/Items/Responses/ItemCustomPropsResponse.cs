/*
 * Extra per-item properties that ItemResponse nests under CustomProps: texture settings, draft and
 * suggestion data, a rejection text and external links. Apart from the three External fields and
 * TextureFiles, each property here also appears flat in ItemUploadRequest, with the same type.
 */
namespace Library.Api.Items.Responses
{
    public class ItemCustomPropsResponse
    {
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
        public int? TextureType { get; set; }
        public ItemCustomPropsTextureFileResponse[] TextureFiles { get; set; }
    }

    /// <summary>
    /// One texture file; ItemUploadRequest sends these same four fields as four separate
    /// TextureFile arrays.
    /// </summary>
    public class ItemCustomPropsTextureFileResponse
    {
        public int? Sort { get; set; }
        public string FileName { get; set; }
        public int? ImageDepth { get; set; }
        public int? TextureType { get; set; }
    }
}
