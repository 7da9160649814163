/*
 * Fields parsed from an analyze image reply's JSON; each stays null when the reply omits it.
 */
namespace Library.Services.GptFeatures.Models
{
    public class N8NAnalyzeImageModel
    {
        public string? Tags { get; set; }

        public string? TagsEng { get; set; }

        public string? Form { get; set; }

        public string? Materials { get; set; }
    }
}
