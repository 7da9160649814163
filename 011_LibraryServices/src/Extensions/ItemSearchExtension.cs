/*
 * Maps an item search response to ItemSearchDto, keeping only its id and score.
 */
using Library.Api.Items.Responses;
using Library.Domain.DTO;
using Library.Infrastructure.Extensions;

namespace Library.Services.Extensions
{
    public static class ItemSearchExtension
    {
        public static ItemSearchDto ToDto(this ItemSearchResponse item)
        {
            return new ItemSearchDto
            {
                Id = item.Id,
                Score = item.Score
            };
        }
    }
}
