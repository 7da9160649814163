/*
 * The contract CategoriesApi fulfils: list categories, optionally by parent and name text, and
 * create one under a parent. Token defaults to null in both.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Library.Api.Base;
using Library.Api.Categories.Responses;

namespace Library.Api.Categories
{
	public interface ICategoriesApi
	{
		Task<Response<IReadOnlyCollection<CategoryResponse>>> GetAsync(string token = null, int? categoryId = null, string searchQuery = null, CancellationToken cancellationToken = default);
		Task<Response<CategoryResponse>> CreateAsync(string name, int categoryId, string token = null, CancellationToken cancellationToken = default);
	}
}
