/*
 * Carries what a client sends to upload a personal item: its classification codes, category and
 * description, a file link with size and hash, geometry figures and texture settings.
 */
namespace Library.Api.PersonalItems.Requests
{
    public class PersonalItemUploadRequest
    {
        public string Name { get; set; }

        /// <summary>
        /// Nullable numbers let an omitted field stay null instead of reading as zero.
        /// </summary>
        public int? ItemType { get; set; }

        public int? ItemForm { get; set; }

        public int? ItemRender { get; set; }

        public int? ItemMapping { get; set; }

        public int[] ItemMaterials { get; set; }

        public int? CategoryId { get; set; }

        public string Description { get; set; }

        public string FileLink { get; set; }

        public long? FileSize { get; set; }

        public string FileHash { get; set; }

        public int? TrianglesNumber { get; set; }

        public float[] Dimensions { get; set; }

        public int? MaxVersion { get; set; }

        public int? TextureImageDepth { get; set; }
        
        public int? TextureImageWidth { get; set; }

        public int? TextureImageHeight { get; set; }

        public int? TextureType { get; set; }

        /// <summary>
        /// These four arrays hold texture-file values separately, while the response groups Sort,
        /// FileName, ImageDepth and TextureType into one object per file.
        /// </summary>
        public int?[] TextureFileSorts { get; set; }

        public string[] TextureFileNames { get; set; }

        public int?[] TextureFileImageDepths { get; set; }

        public int?[] TextureFileTypes { get; set; }

        public string ClientVersion { get; set; }
    }
}
