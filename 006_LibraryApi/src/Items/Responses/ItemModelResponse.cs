/*
 * What GetItemLinkAsync returns: a hash, a link and the domain ItemType value.
 */
using Library.Domain.Models;

namespace Library.Api.Items.Responses
{
    public class ItemModelResponse
    {
        public string Hash { get; set; }
        public string Link { get; set; }
        public ItemType ItemType { get; set; }
    }
}
