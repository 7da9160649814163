/*
 * Carries a single UTM source string for a news item's Utms collection.
 */
namespace Library.Api.News.Responses
{
    public class NewsUtmResponse
    {
        public string Source { get; set; }
    }
}
