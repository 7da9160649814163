/*
 * Declares asynchronous create, read, update and delete operations on Category entities keyed by
 * int id, each reporting through TryResult.
 */
using Library.Domain.Entities;
using Library.Infrastructure;

using System.Collections.Generic;
using System.Threading.Tasks;

namespace Library.Data.Repository.Categories
{
    public interface ICategoriesRepository
    {
        Task<TryResult<IEnumerable<Category>>> GetCategoriesAsync();

        Task<TryResult<Category>> GetCategoryByIdAsync(int id);

        Task<TryResult> AddCategoryAsync(Category category);

        /// <summary>
        /// Takes the id apart from the Category, unlike IVendorsRepository.UpdateVendorAsync.
        /// </summary>
        Task<TryResult> UpdateCategoryAsync(int id, Category category);

        Task<TryResult> DeleteCategoryAsync(int id);
    }
}
