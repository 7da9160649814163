/*
 * Reports an item's like and dislike counts with a direction, and an unset Direction reads as
 * Empty because its value is 0.
 */
using Library.Domain.Enums;

namespace Library.Domain.DTO
{
    public class ItemVotingStatusDto
    {
        #region Properties

        public string ItemId { get; set; }
        public int Likes { get; set; }
        public int Dislikes { get; set; }
        public ItemVoteDirection Direction { get; set; }

        #endregion
    }
}
