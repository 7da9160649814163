/*
 * Maps a collection info response to its DTO, keeping only the collection's id and its last update
 * time.
 */
using Library.Api.Collections.Responses;
using Library.Domain.DTO;

namespace Library.Services.Extensions
{
    public static class CollectionInfoExtensions
    {
        public static CollectionInfoDto ToDto(this CollectionInfoResponse collection)
        {
            return new CollectionInfoDto
            {
                Id = collection.Id,
                UpdatedAt = collection.UpdatedAt
            };
        }
    }
}
