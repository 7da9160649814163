/*
 * Builds a voting-status model from its DTO, passing the item id through the constructor and then
 * copying the like and dislike counts and the vote direction.
 */
using Library.Domain.DTO;
using Library.Domain.Models;

// ReSharper disable once CheckNamespace
namespace Library.Data.Extensions
{
    public static class ItemVotingStatusExtensions
    {
        public static ItemVotingStatusModel ToModel(this ItemVotingStatusDto dto)
        {
            return new ItemVotingStatusModel(dto.ItemId)
            {
                Likes = dto.Likes,
                Dislikes = dto.Dislikes,
                Direction = dto.Direction
            };
        }
    }
}
