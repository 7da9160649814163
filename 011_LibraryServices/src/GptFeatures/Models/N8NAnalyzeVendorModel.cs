/*
 * Vendor id parsed from an analyze vendor reply; null when absent.
 */
namespace Library.Services.GptFeatures.Models
{
    public class N8NAnalyzeVendorModel
    {
        public int? VendorId { get; set; }
    }
}
