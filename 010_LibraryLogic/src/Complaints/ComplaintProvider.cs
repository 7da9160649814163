/*
 * Sends and fetches complaints about an item for the logged-in user. Each method first asks the
 * user provider for user info; a faulted result ends the call with a login error, otherwise the
 * user's token is passed to the complaints API. Failures inside the try blocks come back as failed
 * TryResult values instead of exceptions: a non-Ok response carries the API error text, selected
 * HTTP status codes map to specific exception types, and anything else is wrapped in
 * ComplaintProviderException.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using Library.Api.Abstract;
using Library.Api.Complaints;
using Library.Domain.DTO;
using Library.Infrastructure;
using Library.Infrastructure.Extensions;
using Library.Logic.Exceptions;
using Library.Logic.Users;
using Library.Services.Extensions;

namespace Library.Logic.Complaints
{
    public class ComplaintProvider : IComplaintProvider
    {
        private readonly IUserProvider _userProvider;

        private readonly IComplaintsApi _complaintsApi;

        public ComplaintProvider(IUserProvider userProvider, IComplaintsApi complaintsApi)
        {
            _userProvider = userProvider;
            _complaintsApi = complaintsApi;
        }

        public async Task<TryResult> AddAsync(string itemId, ComplaintType type, string description)
        {
            try
            {
                var userInfo = await _userProvider.GetUserInfoAsync().ConfigureAwait(false);
                if (userInfo.IsFaulted)
                    return new ComplaintProviderException("You need to login for send complaint")
                        .ToFailedTryResult();
                // The complaint type is sent as its integer value, so renumbering ComplaintType
                // changes what the API receives.
                var response = await _complaintsApi.AddAsync(itemId, (int) type, description, userInfo.Value.Token)
                    .ConfigureAwait(false);
                return response.Status == Api.Base.ResponseStatus.Ok
                    ? TryResult.Success
                    : new ComplaintProviderException("Unable to send complaint. Please try again later. Error = " +
                                                     response.Error).ToFailedTryResult();
            }
            catch (SendRequestException ex) when (ex.StatusCode == HttpStatusCode.Conflict)
            {
                // A SendRequestException with 409 Conflict means this complaint is already
                // recorded; other status codes fall through to the general catch below.
                return new ComplaintAlreadyExistsException("Complaint already exists", ex).ToFailedTryResult();
            }
            catch (Exception ex)
            {
                return new ComplaintProviderException("Unable to send complaint. Please try again later.", ex)
                    .ToFailedTryResult();
            }
        }

        public async Task<TryResult<ComplaintDto>> GetAsync(string itemId)
        {
            try
            {
                var userInfo = await _userProvider.GetUserInfoAsync().ConfigureAwait(false);
                if (userInfo.IsFaulted)
                    return (TryResult<ComplaintDto>) new ComplaintProviderException("You need to login for get complaint")
                        .ToFailedTryResult();
                var response = await _complaintsApi.GetAsync(itemId, userInfo.Value.Token)
                    .ConfigureAwait(false);
                // On Ok, the API result is converted with ToDto and returned through the TryResult
                // cast.
                return response.Status == Api.Base.ResponseStatus.Ok
                    ? (TryResult<ComplaintDto>) response.Result.ToDto()
                    : (TryResult<ComplaintDto>) new ComplaintProviderException("Unable to get complaint. Please try again later. Error = " +
                                                     response.Error).ToFailedTryResult();
            }
            catch (SendRequestException ex) when (ex.StatusCode == HttpStatusCode.NotFound)
            {
                // A 404 Not Found becomes ComplaintProviderNotFoundException, which keeps a
                // missing complaint apart from other failures; other status codes reach the
                // general catch.
                return (TryResult<ComplaintDto>) new ComplaintProviderNotFoundException("Complaint not found", ex).ToFailedTryResult();
            }
            catch (Exception ex)
            {
                return (TryResult<ComplaintDto>) new ComplaintProviderException("Unable to get complaint. Please try again later.", ex)
                    .ToFailedTryResult();
            }
        }
    }
}
