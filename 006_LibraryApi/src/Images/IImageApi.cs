/*
 * The contract for downloading an image into a local file: for an item or personal item by item id
 * or image id, or for a category. Each call returns either the response headers keyed by name or a
 * failed result. Only the item and personal item calls take an ImageSize.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Library.Domain.Enums;
using Library.Infrastructure;

namespace Library.Api.Images
{
	public interface IImageApi
	{
		Task<TryResult<IDictionary<string, string>>> TryDownloadItemImageAsync(string itemId, string fileName, ImageSize size, string token = null, CancellationToken cancellationToken = default);
		Task<TryResult<IDictionary<string, string>>> TryDownloadItemImageByIdAsync(int imageId, string fileName, ImageSize size, string token = null, CancellationToken cancellationToken = default);
		Task<TryResult<IDictionary<string, string>>> TryDownloadPersonalItemImageAsync(string itemId, string fileName, ImageSize size, string token = null, CancellationToken cancellationToken = default);
		Task<TryResult<IDictionary<string, string>>> TryDownloadPersonalItemImageByIdAsync(int imageId, string fileName, ImageSize size, string token = null, CancellationToken cancellationToken = default);
		/// <summary>
		/// Category images take no ImageSize, so ImageApi sends no size query for them.
		/// </summary>
		Task<TryResult<IDictionary<string, string>>> TryDownloadCategoryImageAsync(int categoryId, string fileName, string token = null, CancellationToken cancellationToken = default);
	}
}
