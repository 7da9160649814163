/*
 * Maps an items-API tags response into the domain tags DTO. Each of the four tag lists becomes an
 * array of tag DTOs, one per response tag in the same order, and each of those DTOs carries only
 * the tag's name.
 */
using System.Linq;
using Library.Api.Items.Responses;
using Library.Domain.DTO;
using Library.Infrastructure.Extensions;

namespace Library.Services.Extensions
{
    public static class ItemTagsExtensions
    {
        /// <summary>
        /// Missing tag lists become empty arrays.
        /// </summary>
        public static ItemTagsDto ToDto(this ItemTagsResponse response)
        {
            return new ItemTagsDto
            {
                ItemTags = response.ItemTags.EmptyIfNull().Select(t => t.ToDto()).ToArray(),
                CategoryTags = response.CategoryTags.EmptyIfNull().Select(t => t.ToDto()).ToArray(),
                CategoryTagsB = response.CategoryTagsB.EmptyIfNull().Select(t => t.ToDto()).ToArray(),
                CategoryTagsC = response.CategoryTagsC.EmptyIfNull().Select(t => t.ToDto()).ToArray()
            };
        }

        /// <summary>
        /// Copies only Name into the DTO. It is used once per tag by the list mapping above, so
        /// every tag DTO in those arrays holds just a name.
        /// </summary>
        public static TagsDto ToDto(this TagResponse tag)
        {
            return new TagsDto
            {
                Name = tag.Name
            };
        }
    }
}
