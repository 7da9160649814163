/*
 * The item fields sent for analysis: name, path, description and image text.
 */
namespace Library.Api.GptFeatures.Requests
{
    public class GetAnalyzeVendorRequest
    {
        public string Name { get; set; }
        public string Path { get; set; }
        public string Description { get; set; }
        public string Image { get; set; }
    }
}
