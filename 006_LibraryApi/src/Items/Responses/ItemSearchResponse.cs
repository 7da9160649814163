/*
 * One search hit: the item's Id and an optional Score.
 */
namespace Library.Api.Items.Responses
{
    public class ItemSearchResponse
    {
        public string Id { get; set; }
        public double? Score { get; set; }
    }
}
