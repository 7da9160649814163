/*
 * Maps a voting status response to ItemVotingStatusDto, copying the item id, like and dislike
 * counts and direction exactly as received.
 */
using Library.Api.Items.Responses;
using Library.Domain.DTO;
using Library.Infrastructure.Extensions;

namespace Library.Services.Extensions
{
    public static class ItemVotingStatusExtension
    {
        public static ItemVotingStatusDto ToDto(this ItemVotingStatusResponse votingStatus)
        {
            return new ItemVotingStatusDto
            {
                ItemId = votingStatus.ItemId,
                Likes = votingStatus.Likes,
                Dislikes = votingStatus.Dislikes,
                Direction = votingStatus.Direction
            };
        }
    }
}
