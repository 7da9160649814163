/*
 * One image in ItemResponse.Images: numeric id, Sort value and the extensions of its small and
 * large versions.
 */
namespace Library.Api.Items.Responses
{
    public class ImageResponse
    {
        public int Id { get; set; }
        public int Sort { get; set; }
        public string SmallExt { get; set; }
        public string LargeExt { get; set; }
    }
}
