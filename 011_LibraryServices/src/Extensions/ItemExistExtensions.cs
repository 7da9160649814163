/*
 * Maps an item existence response to its DTO, carrying over the item id and the flag that says
 * whether the item exists.
 */
using Library.Api.Items.Responses;
using Library.Domain.DTO;

namespace Library.Services.Extensions
{
    public static class ItemExistExtensions
    {
        public static ItemExistDto ToDto(this ItemExistResponse response)
        {
            return new ItemExistDto
            {
                Id = response.Id,
                IsItemExist = response.IsItemExist
            };
        }
    }
}
