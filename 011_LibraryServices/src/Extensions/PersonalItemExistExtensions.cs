/*
 * Maps a personal item existence response to its DTO, copying the id and the IsItemExist flag as
 * they are.
 */
using Library.Api.PersonalItems.Responses;
using Library.Domain.DTO;

namespace Library.Services.Extensions
{
    public static class PersonalItemExistExtensions
    {
        public static PersonalItemExistDto ToDto(this PersonalItemExistResponse response)
        {
            return new PersonalItemExistDto
            {
                Id = response.Id,
                IsItemExist = response.IsItemExist
            };
        }
    }
}
