/*
 * Maps an item model response to ItemModelDto by copying its hash, link and item type unchanged.
 */
using Library.Api.Items.Responses;
using Library.Domain.DTO;
using Library.Infrastructure.Extensions;

namespace Library.Services.Extensions
{
    public static class ItemModelExtensions
    {
        public static ItemModelDto ToDto(this ItemModelResponse item)
        {
            return new ItemModelDto
            {
                Hash = item.Hash,
                Link = item.Link,
                ItemType = item.ItemType
            };
        }
    }
}
