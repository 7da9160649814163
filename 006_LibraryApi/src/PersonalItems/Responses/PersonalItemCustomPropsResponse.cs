/*
 * Groups a personal item's version and texture settings; every scalar here is nullable. The second
 * type describes one entry of the TextureFiles array.
 */
namespace Library.Api.PersonalItems.Responses
{
    public class PersonalItemCustomPropsResponse
    {
        public int? MaxVersion { get; set; }

        public int? TextureImageDepth { get; set; }

        public int? TextureImageWidth { get; set; }

        public int? TextureImageHeight { get; set; }

        public int? TextureType { get; set; }

        public PersonalItemCustomPropsTextureFileResponse[] TextureFiles { get; set; }
    }

    /// <summary>
    /// One texture file's sort value, file name, image depth and texture type.
    /// </summary>
    public class PersonalItemCustomPropsTextureFileResponse
    {
        public int? Sort { get; set; }

        public string FileName { get; set; }

        public int? ImageDepth { get; set; }

        public int? TextureType { get; set; }
    }
}
