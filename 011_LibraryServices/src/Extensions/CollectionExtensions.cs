/*
 * Converts a collection response from the API layer into the domain collection DTO, copying its
 * flags, timestamps and owner name field by field.
 */
using System.Linq;
using Library.Api.Collections.Responses;
using Library.Domain.DTO;
using Library.Infrastructure.Extensions;

namespace Library.Services.Extensions
{
    public static class CollectionExtensions
    {
        public static CollectionDto ToDto(this CollectionResponse collection)
        {
            // Both item lists pass through EmptyIfNull before each element is mapped by its own
            // ToDto. ToArray then materializes them, so the DTO holds finished arrays rather than
            // lazy queries over the response.
            return new CollectionDto
            {
                Id = collection.Id,
                Name = collection.Name,
                IsFixed = collection.IsFixed,
                IsShareLocked = collection.IsShareLocked,
                IsAddItemLocked = collection.IsAddItemLocked,
                IsDeleteItemLocked = collection.IsDeleteItemLocked,
                CanBeShared = collection.CanBeShared,
                CreatedAt = collection.CreatedAt,
                UpdatedAt = collection.UpdatedAt,
                OwnerName = collection.OwnerName,
                Items = collection.Items.EmptyIfNull().Select(i => i.ToDto()).ToArray(),
                PersonalItems = collection.PersonalItems.EmptyIfNull().Select(i => i.ToDto()).ToArray()
            };
        }
    }
}
