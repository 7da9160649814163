namespace Library.Data
{
    /// <summary>
    /// File extensions of cached items, each with its leading dot.
    /// </summary>
    public static class ItemTokens
    {
        /// <summary>
        /// The main file of an asset item.
        /// </summary>
        public static readonly string[] AssetExtensions = { ".png", ".jpg", ".jpeg", ".tif", ".tiff", ".bmp", ".tga", ".hdr", ".exr" };

        /// <summary>
        /// Files that may stay in an item folder that holds no model (previews).
        /// </summary>
        public static readonly string[] WithoutModelExtensionsWhiteList = { ".png", ".jpg", ".jpeg" };
    }
}
