/*
 * Describes one news button as display text paired with a URI string.
 */
namespace Library.Api.News.Responses
{
    public class NewsButtonResponse
    {
        public string Text { get; set; }

        public string Uri { get; set; }
    }
}
