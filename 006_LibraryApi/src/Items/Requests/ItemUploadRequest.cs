/*
 * Holds the fields a caller fills to create or update a catalogue item through the upload and
 * update calls of IItemsApi. Every scalar value-type property is nullable, so any of them can be
 * left unset, and the enum-like fields are plain ints like those in ItemResponse.
 */
namespace Library.Api.Items.Requests
{
    /// <summary>
    /// Form fields of an item upload or update. Enums go as numbers; a null field is not sent.
    /// </summary>
    public class ItemUploadRequest
    {
        public string Name { get; set; }
        public string EnglishName { get; set; }
        public string Url { get; set; }
        public decimal? Price { get; set; }
        public int? VendorId { get; set; }
        public int? ItemType { get; set; }
        public int? ItemForm { get; set; }
        public int? ItemRender { get; set; }
        public int? ItemMapping { get; set; }
        public int[] ItemMaterials { get; set; }
        public int? CategoryId { get; set; }
        public string Description { get; set; }
        public int? ActiveStatus { get; set; }
        public int? AccessStatus { get; set; }
        public string Author { get; set; }
        public bool? IsEmptyAuthor { get; set; }
        public bool? IsAutoGenerateTags { get; set; }
        public string FileLink { get; set; }
        /// <summary>
        /// FileSize is a long, like ItemResponse.Size, so sizes beyond int range fit.
        /// </summary>
        public long? FileSize { get; set; }
        public string FileHash { get; set; }
        public int? UserGroupId { get; set; }
        public int? Grade { get; set; }
        public int? TrianglesNumber { get; set; }
        public string RetailArticle { get; set; }
        public bool? RemoveFromGroups { get; set; }
        public float[] Dimensions { get; set; }
        public string[] Tags { get; set; }
        /// <summary>
        /// From here through TextureType the names and types match ItemCustomPropsResponse, which
        /// the server returns nested under ItemResponse.CustomProps rather than flat.
        /// </summary>
        public bool? IsImagesInProcessing { get; set; }
        public string DraftCreatedByUserId { get; set; }
        public string SuggestedVendorName { get; set; }
        public string SuggestedVendorUrl { get; set; }
        public string SuggestedCategoryName { get; set; }
        public string RejectedDescription { get; set; }
        public int? MaxVersion { get; set; }
        public int? TextureImageDepth { get; set; }
        public int? TextureImageWidth { get; set; }
        public int? TextureImageHeight { get; set; }
        public int? TextureType { get; set; }
        /// <summary>
        /// These four arrays carry the same fields as ItemCustomPropsTextureFileResponse, one array
        /// per field instead of one object per texture file.
        /// </summary>
        public int?[] TextureFileSorts { get; set; }
        public string[] TextureFileNames { get; set; }
        public int?[] TextureFileImageDepths { get; set; }
        public int?[] TextureFileTypes { get; set; }
        /// <summary>
        /// IsMultiUpload also appears as a separate argument of UpdateAdditionalImagesAsync.
        /// </summary>
        public bool? IsMultiUpload { get; set; }
        public string ClientVersion { get; set; }
    }
}
