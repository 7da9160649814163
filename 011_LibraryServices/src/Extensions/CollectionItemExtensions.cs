/*
 * Maps a collection item response to its DTO.
 */
using System;
using Library.Api.Collections.Responses;
using Library.Domain.DTO;

namespace Library.Services.Extensions
{
    public static class CollectionItemExtensions
    {
        public static CollectionItemDto ToDto(this CollectionItemResponse collectionItem)
        {
            // SpecifyKind relabels CreatedAt as UTC without shifting its clock value. The nested
            // collection is mapped only when present and otherwise stays null.
            return new CollectionItemDto
            {
                Id = collectionItem.Id,
                CreatedAt = DateTime.SpecifyKind(collectionItem.CreatedAt, DateTimeKind.Utc),
                Collection = collectionItem.Collection?.ToDto()
            };
        }
    }
}
