/*
 * Extends the cached base provider with category reads, for visible or all categories and by one
 * id or many, and with category image downloads. A download can be awaited, or started without
 * waiting and given an optional callback that receives its TryResult.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Library.Domain.DTO;
using Library.Domain.Models;
using Library.Infrastructure;

namespace Library.Data.Providers.Categories
{
    public interface ICategoriesProvider : IBaseProvider<CategoryDto>
    {
        Task<TryResult<ICollection<CategoryItem>>> GetItemsAsync();
        Task<TryResult<ICollection<CategoryItem>>> GetAllItemsAsync();
        Task<TryResult<CategoryItem>> GetItemByIdAsync(int id);
        Task<TryResult<ICollection<CategoryItem>>> GetItemsByIdsAsync(IEnumerable<int> ids);
        Task<TryResult> DownloadCategoryImageAsync(CategoryItem category, string? token = null);
        void StartDownloadCategoryImage(CategoryItem category, string? token = null, Func<TryResult, Task>? actionAfterDownload = null);
    }
}
