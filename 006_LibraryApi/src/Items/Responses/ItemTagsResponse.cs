/*
 * Tags from GetItemTagsAsync: the item's own tags plus three category tag arrays.
 */
namespace Library.Api.Items.Responses
{
    public class ItemTagsResponse
    {
        public TagResponse[] ItemTags { get; set; }
        public TagResponse[] CategoryTags { get; set; }
        public TagResponse[] CategoryTagsB { get; set; }
        public TagResponse[] CategoryTagsC { get; set; }
    }
}
