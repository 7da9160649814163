/*
 * A single tag in the ItemTagsResponse arrays; it has only a Name.
 */
namespace Library.Api.Items.Responses
{
    public class TagResponse
    {
        public string Name { get; set; }
    }
}
