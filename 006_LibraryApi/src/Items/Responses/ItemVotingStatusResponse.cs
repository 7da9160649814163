/*
 * Vote state of one item from GetVotingStatusAsync and VoteAsync: like and dislike counts and a
 * Direction.
 */
using Library.Domain.Enums;

namespace Library.Api.Items.Responses
{
    public class ItemVotingStatusResponse
    {
        public string ItemId { get; set; }
        public int Likes { get; set; }
        public int Dislikes { get; set; }
        public ItemVoteDirection Direction { get; set; }
    }
}
