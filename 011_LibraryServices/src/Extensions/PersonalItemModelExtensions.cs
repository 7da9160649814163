/*
 * Maps a personal item model response to PersonalItemModelDto, copying hash, link and item type
 * unchanged.
 */
using Library.Api.PersonalItems.Responses;
using Library.Domain.DTO;

namespace Library.Services.Extensions
{
    public static class PersonalItemModelExtensions
    {
        public static PersonalItemModelDto ToDto(this PersonalItemModelResponse item)
        {
            return new PersonalItemModelDto()
            {
                Hash = item.Hash,
                Link = item.Link,
                ItemType = item.ItemType
            };
        }
    }
}
