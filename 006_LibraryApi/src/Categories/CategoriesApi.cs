/*
 * Calls the categories resource of the catalogue API: a GET that lists categories, narrowed by
 * optional query values, and a POST that creates one. Both go through SendRequestAsync of ApiBase
 * with the caller's token and cancellation token; only how each request is set up differs.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Library.Api.Abstract;
using Library.Api.Base;
using Library.Api.BaseUrl;
using Library.Api.Categories.Requests;
using Library.Api.Categories.Responses;
using Library.Api.Extensions;
using RestSharp;

namespace Library.Api.Categories
{
	public class CategoriesApi : ApiBase, ICategoriesApi
	{
		public CategoriesApi(IBaseUrlProvider baseUrlProvider, IRequestErrorHandler requestErrorHandler)
			: base(baseUrlProvider, requestErrorHandler)
		{
		}

		/// <summary>
		/// categoryId limits the list to the children of that category; searchQuery matches names.
		/// </summary>
		public Task<Response<IReadOnlyCollection<CategoryResponse>>> GetAsync(string token = null, int? categoryId = null, string searchQuery = null, CancellationToken cancellationToken = default)
		{
			// A null categoryId or searchQuery adds no query parameter. For example, categoryId 5
			// with no search gives only CategoryId=5.
			return SendRequestAsync<Response<IReadOnlyCollection<CategoryResponse>>>("api/v1/categories", Method.Get, token,
				request => request
					.AddQueryParameterIfNotNull("CategoryId", categoryId)
					.AddQueryParameterIfNotNull("SearchQuery", searchQuery), cancellationToken);
		}

		public Task<Response<CategoryResponse>> CreateAsync(string name, int categoryId, string token = null, CancellationToken cancellationToken = default)
		{
			// The new category's name and parent travel in the request body, not in the query.
			return SendRequestAsync<Response<CategoryResponse>>("api/v1/categories", Method.Post, token,
				request => request.AddBody(new CategoryRequest { Name = name, CategoryId = categoryId }), cancellationToken);
		}
	}
}
