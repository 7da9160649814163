/*
 * Category id parsed from an analyze category reply; null when absent.
 */
namespace Library.Services.GptFeatures.Models
{
    public class N8NAnalyzeCategoryModel
    {
        public int? CategoryId { get; set; }
    }
}
