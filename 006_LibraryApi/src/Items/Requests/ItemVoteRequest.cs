/*
 * Body of a vote on an item: only its ItemVoteDirection.
 */
using Library.Domain.Enums;

namespace Library.Api.Items.Requests
{
    public class ItemVoteRequest
    {
        public ItemVoteDirection Direction { get; set; }
    }
}
