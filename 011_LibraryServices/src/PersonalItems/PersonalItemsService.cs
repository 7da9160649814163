/*
 * Wraps the personal-items API for callers that want a TryResult instead of exceptions. Every
 * public method first asks the network check service and returns a failure without calling the API
 * when offline. Most then make one API call, treat an error status or any non-empty error text as
 * failure, and map the payload to a DTO; DeleteItemAsync returns plain success instead. Exceptions
 * inside the try blocks come back as failures wrapping the original. UploadItemAsync chains
 * several calls: temporary link, raw PUT of the archive bytes, item creation with images, further
 * image batches, link removal.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Library.Api.Base;
using Library.Api.PersonalItems;
using Library.Api.PersonalItems.Requests;
using Library.Api.PersonalItems.Responses;
using Library.Domain.DTO;
using Library.Domain.Models;
using Library.Infrastructure;
using Library.Infrastructure.Extensions;
using Library.Infrastructure.IO;
using Library.Infrastructure.Network;
using Library.Services.ApplicationInfo;
using Library.Services.CryptHelper;
using Library.Services.Exceptions;
using Library.Services.Extensions;
using Library.Services.Helpers;
using Library.Services.Items.Data;
using Library.Services.Network;
using Library.Services.PersonalItems.Data;
using Newtonsoft.Json;
using Pri.LongPath;

namespace Library.Services.PersonalItems
{
	public partial class PersonalItemsService : IPersonalItemsService
	{
		/// <summary>
		/// Byte cap for one batch of additional images: 5 × 1024 × 1024. With files of 3, 2 and 1
		/// MB, Split yields [3, 2] (a sum equal to the cap is allowed) and then [1].
		/// </summary>
		private const long ItemImageFilesQuerySize = 5242880L; // 5M

		/// <summary>
		/// All six dependencies are set only by the constructor; the service holds no other state
		/// between calls.
		/// </summary>
		private readonly ICryptHelper _cryptHelper;

		private readonly IFileProvider _fileProvider;

		private readonly IPersonalItemsApi _personalItemsApi;

		private readonly ISimpleFileUploader _simpleFileUploader;

		private readonly INetworkCheckService _networkCheckService;

		private readonly IApplicationInfoProvider _applicationInfoProvider;

		public PersonalItemsService(ICryptHelper cryptHelper, IFileProvider fileProvider, IPersonalItemsApi personalItemsApi,
			ISimpleFileUploader simpleFileUploader, INetworkCheckService networkCheckService, IApplicationInfoProvider applicationInfoProvider)
		{
			_cryptHelper = cryptHelper;
			_fileProvider = fileProvider;
			_personalItemsApi = personalItemsApi;
			_simpleFileUploader = simpleFileUploader;
			_networkCheckService = networkCheckService;
			_applicationInfoProvider = applicationInfoProvider;
		}

		/// <summary>
		/// Lists personal items from the API and maps each to a DTO; a null token is passed to the
		/// API as is.
		/// </summary>
		public async Task<TryResult<IReadOnlyCollection<PersonalItemDto>>> GetAsync(
			string? token = null, CancellationToken cancellationToken = default)
		{
			// The check runs before the try block, so an exception from the network service is not
			// turned into a failed result.
			if (await _networkCheckService.GetIsConnectedAsync().ConfigureAwait(false) == false)
			{
				return new ItemsServiceException("Network connection error.").ToFailedTryResult();
			}
			
			try
			{
				var response = await _personalItemsApi.GetAsync(token, cancellationToken).ConfigureAwait(false);

				// An OK status with a non-empty error text still counts as failure; both the
				// status and the text go into the message.
				if (response.Status == ResponseStatus.Error || string.IsNullOrEmpty(response.Error) == false)
				{
					return new ItemsServiceException($"Retrieve personal items error: [{response.Status}] {response.Error}")
						.ToFailedTryResult();
				}

				// A null Result here would make Select throw, and the catch below would return
				// that as a failed result.
				var items = response.Result
					.Select(i => i.ToDto())
					.ToArray();

				// The array becomes the TryResult through an implicit conversion, as do the DTOs
				// returned by the methods below.
				return items;
			}
			catch (Exception e)
			{
				return new ItemsServiceException("Can't retrieve personal items from server", e)
					.ToFailedTryResult();
			}
		}

		/// <summary>
		/// Same flow as GetAsync, for a single item looked up by id.
		/// </summary>
		public async Task<TryResult<PersonalItemDto>> GetItemAsync(
			string id, string? token = null, CancellationToken cancellationToken = default)
		{
			if (await _networkCheckService.GetIsConnectedAsync().ConfigureAwait(false) == false)
			{
				return new ItemsServiceException("Network connection error.").ToFailedTryResult();
			}

			try
			{
				var response = await _personalItemsApi.GetItemAsync(id, token, cancellationToken).ConfigureAwait(false);

				if (response.Status == ResponseStatus.Error || string.IsNullOrEmpty(response.Error) == false)
				{
					return new ItemsServiceException($"Retrieve get personal item error: [{response.Status}] {response.Error}")
						.ToFailedTryResult();
				}


				var item = response.Result.ToDto();

				return item;
			}
			catch (Exception e)
			{
				return new ItemsServiceException("Can't retrieve personal item from server", e)
					.ToFailedTryResult();
			}
		}

		/// <summary>
		/// Same flow, fetching the link model for one item by id.
		/// </summary>
		public async Task<TryResult<PersonalItemModelDto>> GetItemLinkAsync(
			string id, string? token = null, CancellationToken cancellationToken = default)
		{
			if (await _networkCheckService.GetIsConnectedAsync().ConfigureAwait(false) == false)
			{
				return new ItemsServiceException("Network connection error.").ToFailedTryResult();
			}

			try
			{
				var response = await _personalItemsApi.GetItemLinkAsync(id, token, cancellationToken).ConfigureAwait(false);

				if (response.Status == ResponseStatus.Error || string.IsNullOrEmpty(response.Error) == false)
				{
					return new ItemsServiceException($"Retrieve get personal item link error: [{response.Status}] {response.Error}")
						.ToFailedTryResult();
				}

				var item = response.Result.ToDto();

				return item;
			}
			catch (Exception e)
			{
				return new ItemsServiceException("Can't retrieve personal item link from server", e)
					.ToFailedTryResult();
			}
		}

		/// <summary>
		/// Same flow, passing name and categoryId to the API and mapping its answer to a DTO.
		/// </summary>
		public async Task<TryResult<PersonalItemExistDto>> IsItemExistAsync(
			string name, int categoryId, string? token = null, CancellationToken cancellationToken = default)
		{
			if (await _networkCheckService.GetIsConnectedAsync().ConfigureAwait(false) == false)
			{
				return new ItemsServiceException("Network connection error.").ToFailedTryResult();
			}

			try
			{
				var response = await _personalItemsApi
					.IsItemExistAsync(name, categoryId, token, cancellationToken)
					.ConfigureAwait(false);

				if (response.Status == ResponseStatus.Error || string.IsNullOrEmpty(response.Error) == false)
				{
					return new ItemsServiceException($"Retrieve personal item exists error: [{response.Status}] {response.Error}")
						.ToFailedTryResult();
				}

				var exist = response.Result.ToDto();

				return exist;
			}
			catch (Exception e)
			{
				return new ItemsServiceException("Can't retrieve personal item exists from server", e)
					.ToFailedTryResult();
			}
		}

		/// <summary>
		/// The archive is put to a temporary link, then the item is created with its main image
		/// and the first group of additional images; the other groups (at most 5 MB each) follow.
		/// The temporary link is removed at the end either way.
		/// </summary>
		public async Task<TryResult<PersonalItemDto>> UploadItemAsync(
			PersonalUploaderModelItem item, string? token = null, Action<PersonalUploadItemProgress>? progress = null,
			CancellationToken cancellationToken = default)
		{
			// Returns before the try, so the finally below does not run and no link exists to
			// remove.
			if (await _networkCheckService.GetIsConnectedAsync().ConfigureAwait(false) == false)
			{
				return new ItemsServiceException("Network connection error.").ToFailedTryResult();
			}

			// One progress object is reused, so each callback gets the same instance and a
			// callback that keeps it sees later flags change.
			var uploadProgress = new PersonalUploadItemProgress();
			// Stays null until link creation succeeds; the finally block uses this to decide
			// whether to delete.
			string? link = null;

			try
			{
				var linkResponse = await _personalItemsApi.CreateItemLinkAsync(token, cancellationToken).ConfigureAwait(false);

				if (linkResponse.Status == ResponseStatus.Error || string.IsNullOrEmpty(linkResponse.Error) == false)
				{
					return new ItemsServiceException($"Retrieve personal item link error: [{linkResponse.Status}] {linkResponse.Error}")
						.ToFailedTryResult();
				}

				link = linkResponse.Result;

				// The whole archive is read into memory; the same bytes are PUT, measured and
				// hashed for the request.
				var content = _fileProvider.ReadAllBytes(item.Path);
				var uploadResult = await UploadByLinkAsync(link, content, cancellationToken).ConfigureAwait(false);
				// On a failed PUT the failure is returned as this method's result type via
				// ChangePayload, and the finally block still deletes the link.
				if (uploadResult.IsFaulted)
				{
					return uploadResult.ChangePayload();
				}

				// Set only after the archive bytes have reached the link.
				uploadProgress.IsItemUpload = true;
				progress?.Invoke(uploadProgress);

				// The link, byte count and hash all describe the exact bytes just uploaded; the
				// application version is added.
				var request = item.ToRequest(link, content.Length, _cryptHelper.CalcHash(content), _applicationInfoProvider.GetVersion());
				// The main image is optional: when IsSignificant rejects the path, null goes to
				// the API.
				var image = item.Image.IsSignificant() ? _fileProvider.GetFileInfo(item.Image) : null;
				// ToArray runs the lazy Split once, reading file lengths now. Split always yields
				// at least one group, which is empty when there are no additional images, so
				// First() below never throws.
				var imageGroups = FileGroups.Split(item.AdditionalImages.EmptyIfNull().Select(_fileProvider.GetFileInfo), ItemImageFilesQuerySize)
					.ToArray();

				// Only the first batch goes with item creation; the rest follow below once the
				// item has an id.
				var uploadedItem = await _personalItemsApi.UploadItemAsync(request, image, imageGroups.First(), token, cancellationToken)
					.ConfigureAwait(false);

				// Set after creation but before the extra batches, so a later failure in those
				// batches still ends in a failed result after this flag was reported.
				uploadProgress.IsItemSent = true;
				progress?.Invoke(uploadProgress);

				// Each batch is sent in turn to the new item's id, and uploadedItem is replaced by
				// each response, so the returned DTO reflects the last batch.
				foreach (var imageGroup in imageGroups.Skip(1))
				{
					uploadedItem = await _personalItemsApi.UpdateAdditionalImagesAsync(uploadedItem.Id, true, imageGroup, token, cancellationToken)
						.ConfigureAwait(false);
				}

				return uploadedItem.ToDto();
			}
			catch (Exception e)
			{
				// Catches failures from link creation, file reading, the PUT and the API calls; a
				// WebException from an error status on the PUT lands here too.
				return new ItemsServiceException("Can't upload personal item to server", e)
					.ToFailedTryResult();
			}
			finally
			{
				// Runs on success, failure and early return alike once a link exists; the delete
				// is not given the caller's cancellation token.
				if (link != null)
				{
					// A failed removal does not change the upload result.
					await _personalItemsApi.DeleteItemLinkAsync(link, token).ContinueWith(_ => { }).ConfigureAwait(false);
				}
			}
		}

		/// <summary>
		/// PUTs raw bytes to the link outside the typed API. Only 200 OK counts as success: other
		/// success codes such as 201 become a failed result, while error codes make
		/// GetResponseAsync throw and leave the caller's catch to handle them.
		/// </summary>
		private static async Task<TryResult<bool>> UploadByLinkAsync(string itemLink, byte[] content, CancellationToken cancellationToken)
		{
			var httpRequest = WebRequest.Create(itemLink);
			httpRequest.Method = "PUT";
			// ContentLength must be set before the request stream is opened.
			httpRequest.ContentLength = content.Length;

			// The stream is disposed before GetResponseAsync, which finishes the body; the token
			// reaches only the write, not opening the stream or waiting for the response.
			using (var requestStream = await httpRequest.GetRequestStreamAsync().ConfigureAwait(false))
			{
				await requestStream.WriteAsync(content, 0, content.Length, cancellationToken).ConfigureAwait(false);
			}

			using var httpResponse =(HttpWebResponse)await httpRequest.GetResponseAsync().ConfigureAwait(false);
			return httpResponse.StatusCode == HttpStatusCode.OK 
				? true 
				: new CategoriesServiceException($"Upload personal by link error: [{httpResponse.StatusCode}]")
					.ToFailedTryResult();
		}

		/// <summary>
		/// Same connection check and error rule as the getters; success carries no payload.
		/// </summary>
		public async Task<TryResult> DeleteItemAsync(
			string itemId, string? token = null, CancellationToken cancellationToken = default)
		{
			if (await _networkCheckService.GetIsConnectedAsync().ConfigureAwait(false) == false)
			{
				return new ItemsServiceException("Network connection error.").ToFailedTryResult();
			}

			try
			{
				var response = await _personalItemsApi.DeleteItemAsync(itemId, token, cancellationToken).ConfigureAwait(false);

				if (response.Status == ResponseStatus.Error || string.IsNullOrEmpty(response.Error) == false)
				{
					return new ItemsServiceException($"Retrieve delete personal item error: [{response.Status}] {response.Error}")
						.ToFailedTryResult();
				}

				return TryResult.Success;
			}
			catch (Exception e)
			{
				return new ItemsServiceException("Can't retrieve delete item from server", e)
					.ToFailedTryResult();
			}
		}

		/// <summary>
		/// Same flow as the getters, mapping the API's item result to a DTO.
		/// </summary>
		public async Task<TryResult<PersonalItemDto>> AddShareAsync(
			string itemId, string? token = null, CancellationToken cancellationToken = default)
		{
			if (await _networkCheckService.GetIsConnectedAsync().ConfigureAwait(false) == false)
			{
				return new ItemsServiceException("Network connection error.").ToFailedTryResult();
			}

			try
			{
				var response = await _personalItemsApi.AddShareAsync(itemId, token, cancellationToken).ConfigureAwait(false);

				if (response.Status == ResponseStatus.Error || string.IsNullOrEmpty(response.Error) == false)
				{
					return new ItemsServiceException($"Retrieve add share personal item error: [{response.Status}] {response.Error}")
						.ToFailedTryResult();
				}


				var item = response.Result.ToDto();

				return item;
			}
			catch (Exception e)
			{
				return new ItemsServiceException("Can't retrieve add share personal item from server", e)
					.ToFailedTryResult();
			}
		}

		/// <summary>
		/// Same flow as AddShareAsync, using the API's delete-share call.
		/// </summary>
		public async Task<TryResult<PersonalItemDto>> DeleteShareAsync(
			string itemId, string? token = null, CancellationToken cancellationToken = default)
		{
			if (await _networkCheckService.GetIsConnectedAsync().ConfigureAwait(false) == false)
			{
				return new ItemsServiceException("Network connection error.").ToFailedTryResult();
			}

			try
			{
				var response = await _personalItemsApi.DeleteShareAsync(itemId, token, cancellationToken).ConfigureAwait(false);

				if (response.Status == ResponseStatus.Error || string.IsNullOrEmpty(response.Error) == false)
				{
					return new ItemsServiceException($"Retrieve delete share personal item error: [{response.Status}] {response.Error}")
						.ToFailedTryResult();
				}


				var item = response.Result.ToDto();

				return item;
			}
			catch (Exception e)
			{
				return new ItemsServiceException("Can't retrieve delete share personal item from server", e)
					.ToFailedTryResult();
			}
		}

		/// <summary>
		/// Same flow, mapping the API's result for the copy call to a DTO.
		/// </summary>
		public async Task<TryResult<PersonalItemDto>> AddCopyAsync(
			string itemId, string? token = null, CancellationToken cancellationToken = default)
		{
			if (await _networkCheckService.GetIsConnectedAsync().ConfigureAwait(false) == false)
			{
				return new ItemsServiceException("Network connection error.").ToFailedTryResult();
			}

			try
			{
				var response = await _personalItemsApi.AddCopyAsync(itemId, token, cancellationToken).ConfigureAwait(false);

				if (response.Status == ResponseStatus.Error || string.IsNullOrEmpty(response.Error) == false)
				{
					return new ItemsServiceException($"Retrieve add copy personal item error: [{response.Status}] {response.Error}")
						.ToFailedTryResult();
				}

				var item = response.Result.ToDto();

				return item;
			}
			catch (Exception e)
			{
				return new ItemsServiceException("Can't retrieve add copy personal item from server", e)
					.ToFailedTryResult();
			}
		}
	}
}
