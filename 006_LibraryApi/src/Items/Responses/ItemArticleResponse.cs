/*
 * Body of GetItemArticleAsync: one Article string for an item.
 */
namespace Library.Api.Items.Responses
{
    public class ItemArticleResponse
    {
        public string Article { get; set; }
    }
}
