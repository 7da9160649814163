/*
 * Wraps one API request into a TryResult, so callers test IsFaulted instead of catching;
 * SubscriptionProvider routes its API calls through it.
 */
using System;
using System.Threading.Tasks;
using Library.Api.Base;
using Library.Infrastructure;
using Library.Infrastructure.Exceptions;
using Library.Infrastructure.Extensions;

namespace Library.Logic.Helpers
{
    public static class ApiCallHelper
    {
        /// <summary>
        /// A thrown request or a reply with an error status both give a failed result.
        /// </summary>
        public static async Task<TryResult<TResult>> TryCallAsync<TResult>(Func<Task<Response<TResult>>> request)
        {
            try
            {
                var response = await request().ConfigureAwait(false);
                // Only Ok counts as success; any other status wraps response.Error in a
                // LibraryException.
                return response.Status == ResponseStatus.Ok
                    ? response.Result.ToTryResult()
                    : new LibraryException(response.Error).ToFailedTryResult<TResult>();
            }
            catch (Exception exception)
            {
                // Catches every exception, including cancellation, so a cancelled request also
                // comes back as a failed result.
                return exception.ToFailedTryResult<TResult>();
            }
        }
    }
}
