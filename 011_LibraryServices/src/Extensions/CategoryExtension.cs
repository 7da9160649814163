/*
 * Maps a category API response to the domain CategoryDto by copying its six fields one to one,
 * with no parsing or defaulting of any value.
 */
using Library.Api.Categories.Responses;
using Library.Domain.DTO;
using Library.Infrastructure.Extensions;

namespace Library.Services.Extensions
{
    public static class CategoryExtension
    {
        public static CategoryDto ToDto(this CategoryResponse category)
        {
            return new CategoryDto
            {
                Id = category.Id,
                Name = category.Name,
                EnglishName = category.EnglishName,
                CategoryId = category.CategoryId,
                UserIndex = category.UserIndex,
                Score = category.Score
            };
        }
    }
}
