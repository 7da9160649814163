/*
 * Reads and writes rows of the "Categories" table through the base repository, each method a
 * one-line call into it. A row condition names its key as @k0, and the key values follow in that
 * order. An update uses the id argument as its key, not the category's own Id.
 */
using Library.Data.Database;
using Library.Domain.Entities;
using Library.Infrastructure;

using System.Collections.Generic;
using System.Threading.Tasks;

namespace Library.Data.Repository.Categories
{
    public class CategoriesRepository : BaseRepository<Category>, ICategoriesRepository
    {
        public CategoriesRepository(IDatabase database) : base(database, "Categories")
        {
        }

        public Task<TryResult<IEnumerable<Category>>> GetCategoriesAsync() => SelectAsync();

        public Task<TryResult<Category>> GetCategoryByIdAsync(int id) => SelectOneAsync("Id = @k0", id);

        public Task<TryResult> AddCategoryAsync(Category category) => InsertAsync(new[] { category });

        public Task<TryResult> UpdateCategoryAsync(int id, Category category) => UpdateAsync("Id = @k0", new[] { category }, _ => new object[] { id });

        public Task<TryResult> DeleteCategoryAsync(int id) => DeleteAsync("Id = @k0", id);
    }
}
