/*
 * Copies category data between the stored Category entity, the server CategoryDto and the
 * CategoryItem model used by the UI. Each mapping transfers the same five fields unchanged, with
 * no validation or defaults, so a field added to one type must be added to every method here.
 */
using Library.Domain.DTO;
using Library.Domain.Entities;
using Library.Domain.Models;

namespace Library.Data.Extensions;

public static class CategoryExtension
{
    public static CategoryItem ToModel(this Category category)
    {
        return new CategoryItem
        {
            Id = category.Id,
            Name = category.Name,
            EnglishName = category.EnglishName,
            CategoryId = category.CategoryId,
            UserIndex = category.UserIndex,
        };
    }

    public static CategoryItem ToModel(this CategoryDto category)
    {
        return new CategoryItem
        {
            Id = category.Id,
            Name = category.Name,
            EnglishName = category.EnglishName,
            CategoryId = category.CategoryId,
            UserIndex = category.UserIndex,
        };
    }

    /// <summary>
    /// Converts a server DTO into the entity form that is written to storage.
    /// </summary>
    public static Category ToEntity(this CategoryDto category)
    {
        return new Category
        {
            Id = category.Id,
            Name = category.Name,
            EnglishName = category.EnglishName,
            CategoryId = category.CategoryId,
            UserIndex = category.UserIndex,
        };
    }
}
