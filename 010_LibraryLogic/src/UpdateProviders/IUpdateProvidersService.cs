/*
 * Loading contract with IsLoading, nullable step and max step values, started and ended flags, and
 * two change events with their own argument types. WaitLoadingAsync lets callers await loading. It
 * also has initialize, update and delete calls that return TryResult. Every call except
 * InitializeAllAsync takes a token string and an optional cancellation token, and UpdateAllAsync
 * also takes an email.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Library.Domain.Models;
using Library.Infrastructure;

namespace Library.Logic.UpdateProviders
{
    public interface IUpdateProvidersService
    {
        bool IsLoading { get; }
        int? LoadingStep { get; }
        int? LoadingMaxStep { get; }
        bool IsAnyLoadingEnded { get; }
        bool IsAnyLoadingStarted { get; }
        Task WaitLoadingAsync();
        event EventHandler<IsLoadingEventArgs> IsLoadingChanged;
        event EventHandler<IsLoadingStepEventArgs> IsLoadingStepChanged;

        Task<TryResult> InitializeAllAsync();
        Task<TryResult> UpdateAllAsync(string email, string token, CancellationToken cancellationToken = default(CancellationToken));
        Task<TryResult> UpdateOwnedItemsAsync(string token, CancellationToken cancellationToken = default(CancellationToken));
        Task<TryResult> UpdatePersonalItemsAsync(string token, CancellationToken cancellationToken = default(CancellationToken));
        Task<TryResult> UpdateCollectionsAsync(string token, CancellationToken cancellationToken = default(CancellationToken));

        Task<TryResult> DeleteItemAsync(ModelItem item, string token, CancellationToken cancellationToken = default(CancellationToken));
    }
}
