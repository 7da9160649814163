/*
 * The vendor analysis fields plus Mode, an integer given by the caller.
 */
namespace Library.Api.GptFeatures.Requests
{
    public class GetAnalyzeImageRequest : GetAnalyzeVendorRequest
    {
        public int Mode { get; set; }
    }
}
