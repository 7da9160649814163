/*
 * Copies a personal item image response into a personal image DTO, mirroring the item image
 * mapping with the same Id, Sort, SmallExt and LargeExt fields.
 */
using Library.Api.PersonalItems.Responses;
using Library.Domain.DTO;

namespace Library.Services.Extensions
{
    public static class PersonalImageExtensions
    {
        public static PersonalImageDto ToDto(this PersonalImageResponse image)
        {
            return new PersonalImageDto
            {
                Id = image.Id,
                Sort = image.Sort,
                SmallExt = image.SmallExt,
                LargeExt = image.LargeExt
            };
        }
    }
}
