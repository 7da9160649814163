/*
 * Names one list; a NewsRequest may carry several of these in Lists.
 */
namespace Library.Api.News.Requests
{
    public class ListRequest
    {
        public string ListName { get; set; }
    }
}
