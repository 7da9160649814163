namespace Library.Api.GptFeatures.Requests
{
    public class GetImprovePromptRequest
    {
        public string Text { get; set; }
    }

    public class GetAnalyzeVendorRequest
    {
        public string Name { get; set; }
        public string Path { get; set; }
        public string Description { get; set; }
        public string Image { get; set; }
    }

    public class GetAnalyzeCategoryRequest : GetAnalyzeVendorRequest
    {
    }

    public class GetAnalyzeImageRequest : GetAnalyzeVendorRequest
    {
        public int Mode { get; set; }
    }
}
