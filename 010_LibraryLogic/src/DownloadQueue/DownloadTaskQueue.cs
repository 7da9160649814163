/*
 * Runs item downloads one at a time and reports the progress of the queue. AddTaskAsync first
 * counts a user download against the minute and total limits. It then marks the item queued,
 * raises the total count and waits on a shared async lock. Inside the lock, DownloadAsync fetches
 * the link, downloads the .7z archive, checks its hash and extracts it, moving the item's State
 * through each step. The bool it returns decides whether the limit uses are given back, and the
 * item is saved through the items provider whatever the outcome.
 */
using Library.Analytics.Google;
using Library.Api.Abstract;
using Library.Api.ItemDownloaderApi;
using Library.Archives;
using Library.Data.Providers.ItemPath;
using Library.Data.Providers.Items;
using Library.Domain.Models;
using Library.Infrastructure;
using Library.Infrastructure.Extensions;
using Library.Infrastructure.IO;
using Library.Logic.DownloadQueue.Enums;
using Library.Logic.HashSumChecker;
using Library.Logic.LimitHelpers;
using Library.Logic.Users;
using Library.Services.Items;
using Library.Services.PersonalItems;
using Nito.AsyncEx;

namespace Library.Logic.DownloadQueue;

/// <seealso cref="IDownloadTaskQueue" />
public class DownloadTaskQueue : IDownloadTaskQueue
{
    private readonly IFileProvider _fileProvider;
    private readonly IPathProvider _pathProvider;
    private readonly IItemsService _itemsService;
    private readonly IPersonalItemsService _personalItemsService;
    private readonly IUserProvider _userProvider;
    private readonly IItemsProvider _itemsProvider;
    private readonly IGoogleTracker _googleTracker;
    private readonly IHashSumChecker _hashSumChecker;
    private readonly IItemPathProvider _itemPathProvider;
    private readonly IArchiveExtractor _archiveExtractor;
    private readonly IDirectoryProvider _directoryProvider;
    private readonly IItemDownloaderApi _itemDownloaderApi;
    private readonly IDownloadTimeLimitHelper _downloadTimeLimitHelper;
    private readonly IDownloadTotalLimitHelper _downloadTotalLimitHelper;

    /// <summary>
    /// Lets only one download and item save run at a time; later AddTaskAsync calls wait here in
    /// turn.
    /// </summary>
    private readonly AsyncLock _downloadLock = new();
    /// <summary>
    /// Guards _total and _completed, which concurrent AddTaskAsync calls change before and after
    /// waiting on the download lock.
    /// </summary>
    private readonly object _countersLock = new();
    private int _total;
    private int _completed;

    public DownloadTaskQueue(
        IFileProvider fileProvider,
        IPathProvider pathProvider,
        IItemsService itemsService,
        IPersonalItemsService personalItemsService,
        IUserProvider userProvider,
        IItemsProvider itemsProvider,
        IGoogleTracker googleTracker,
        IHashSumChecker hashSumChecker,
        IItemPathProvider itemPathProvider,
        IArchiveExtractor archiveExtractor,
        IDirectoryProvider directoryProvider,
        IItemDownloaderApi itemDownloaderApi,
        IDownloadTimeLimitHelper downloadTimeLimitHelper,
        IDownloadTotalLimitHelper downloadTotalLimitHelper)
    {
        _fileProvider = fileProvider;
        _pathProvider = pathProvider;
        _itemsService = itemsService;
        _personalItemsService = personalItemsService;
        _userProvider = userProvider;
        _itemsProvider = itemsProvider;
        _googleTracker = googleTracker;
        _hashSumChecker = hashSumChecker;
        _itemPathProvider = itemPathProvider;
        _archiveExtractor = archiveExtractor;
        _directoryProvider = directoryProvider;
        _itemDownloaderApi = itemDownloaderApi;
        _downloadTimeLimitHelper = downloadTimeLimitHelper;
        _downloadTotalLimitHelper = downloadTotalLimitHelper;
    }

    /// <summary>
    /// Set only in ChangeCounters: Idle once every added item has ended, otherwise Downloading.
    /// </summary>
    public DownloadQueueState State { get; private set; }

    public event EventHandler<DownloadQueueEventArgs> QueueChanged;

    public event EventHandler<DownloadQueueStateEventArgs> StateChanged;

    public async Task AddTaskAsync(ModelItem item, bool isUserDownload)
    {
        // Limits are counted before the item is touched. If either limit is reached, the exception
        // leaves the item's state and the counters unchanged.
        if (isUserDownload)
        {
            await WriteLimitUsesAsync().ConfigureAwait(false);
        }

        item.State = ItemState.Queued;
        // The token source is stored on the item, so a download can be cancelled even while it
        // waits for the lock.
        item.DownloadTokenSource = new CancellationTokenSource();
        // The item is counted before it waits for the lock, so QueueChanged shows queued items
        // too. The finally block counts it completed even if the download throws, which lets the
        // queue return to Idle.
        ChangeCounters(1, 0);
        try
        {
            using (await _downloadLock.LockAsync().ConfigureAwait(false))
            {
                var isFailedNotOnNetwork = await DownloadAsync(item, item.DownloadTokenSource.Token).ConfigureAwait(false);
                // A use is given back only when the failure was not on the network.
                if (isFailedNotOnNetwork && isUserDownload)
                {
                    // Both uses are given back, undoing the two written by WriteLimitUsesAsync.
                    await _downloadTimeLimitHelper.RestoreOneUseAsync().ConfigureAwait(false);
                    await _downloadTotalLimitHelper.RestoreOneUseAsync().ConfigureAwait(false);
                }

                // Saved under the lock after every outcome, so the stored item keeps the State its
                // last step set.
                await _itemsProvider.UpdateItemAsync(item).ConfigureAwait(false);
            }
        }
        finally
        {
            ChangeCounters(0, 1);
        }
    }

    public async Task<TryResult> ExtractArchiveAsync(ItemType itemType, string archivePath)
    {
        // Extracts next to the archive, into the folder returned for the archive's path.
        var extractResult = await _archiveExtractor
            .ExtractAsync(archivePath, _pathProvider.GetDirectoryName(archivePath))
            .ConfigureAwait(false);
        // Only success or failure reaches the caller.
        return extractResult.ChangePayload();
    }

    /// <returns>Whether the download failed on a step other than the network ones.</returns>
    private async Task<bool> DownloadAsync(ModelItem item, CancellationToken cancellationToken)
    {
        item.State = ItemState.Downloading;
        var userInfo = await _userProvider.GetUserInfoAsync().ConfigureAwait(false);
        // If the user info cannot be read, the link is still requested, with a null token.
        var token = userInfo.IsFaulted ? null : userInfo.Value.Token;

        // A personal item is not in the catalogue: its link comes from the personal items service.
        var linkResult = item.IsPersonal
            ? (await _personalItemsService.GetItemLinkAsync(item.Id, token, cancellationToken).ConfigureAwait(false))
                .ChangePayload(dto => (dto.Link, dto.Hash))
            : (await _itemsService.GetItemLinkAsync(item.Id, token, cancellationToken).ConfigureAwait(false))
                .ChangePayload(dto => (dto.Link, dto.Hash));
        // The path is fetched even when the link failed; both results are checked together below.
        var itemPathResult = await _itemPathProvider.GetPathAsync(item).ConfigureAwait(false);
        if (linkResult.IsFaulted || itemPathResult.IsFaulted)
        {
            // A cancelled request leaves the item not cached instead of marking it as failed.
            item.State = cancellationToken.IsCancellationRequested ? ItemState.NotCached : ItemState.DownloadingError;
            // A link the server answered with a refusal (paid item, unknown id) failed off the network.
            return itemPathResult.IsFaulted || linkResult.Exception?.InnerException is SendRequestException { StatusCode: not 0 };
        }

        // The folder must exist before the archive is written into it.
        _directoryProvider.CreateDirectoryIfMissing(itemPathResult.Value);
        // For example, item "abc" with cache folder F gives the archive path F/abc.7z.
        var archivePath = _pathProvider.Combine(itemPathResult.Value, $"{item.Id}.7z");
        var downloadResult = await _itemDownloaderApi
            .TryDownloadItemAsync(linkResult.Value.Link, archivePath, new Progress<int>(progress => item.Progress = progress), cancellationToken)
            .ConfigureAwait(false);
        if (downloadResult.IsFaulted)
        {
            // The partial archive is removed. Returning false treats any download failure,
            // cancellation included, as a network one, so the use is kept.
            _fileProvider.Delete(archivePath);
            item.State = cancellationToken.IsCancellationRequested ? ItemState.NotCached : ItemState.DownloadingError;
            return false;
        }

        // An archive whose hash differs from the one given with the link is refused.
        var checkHashResult = _hashSumChecker.CheckFile(archivePath, linkResult.Value.Hash);
        // A failed check and a mismatched hash are handled alike: the file is deleted and the use
        // is given back.
        if (checkHashResult.IsFaulted || !checkHashResult.Value)
        {
            _fileProvider.Delete(archivePath);
            item.State = ItemState.DownloadingError;
            return true;
        }

        item.State = ItemState.Extraction;
        var extractResult = await ExtractArchiveAsync(item.Type, archivePath).ConfigureAwait(false);
        // The archive is deleted whether extraction worked or not, so only the extracted files
        // stay.
        _fileProvider.Delete(archivePath);
        item.State = extractResult.IsFaulted ? ItemState.ExtractionError : ItemState.Cached;
        // A failed extraction returns true so the use is restored; a cached item returns false.
        return extractResult.IsFaulted;
    }

    /// <summary>
    /// Counts one use against each limit; a reached limit is tracked and refuses the download.
    /// </summary>
    private async Task WriteLimitUsesAsync()
    {
        try
        {
            // The minute limit is written first. If it throws, nothing has been written yet, so
            // there is nothing to undo.
            await _downloadTimeLimitHelper.WriteOneUseAsync().ConfigureAwait(false);
        }
        catch
        {
            _googleTracker.SendEvent(GoogleConstants.Downloads.MinuteLimitReached);
            throw;
        }

        try
        {
            await _downloadTotalLimitHelper.WriteOneUseAsync().ConfigureAwait(false);
        }
        catch
        {
            // Takes back the minute use already written, so a refused download uses up neither
            // limit.
            await _downloadTimeLimitHelper.RestoreOneUseAsync().ConfigureAwait(false);
            _googleTracker.SendEvent(GoogleConstants.Downloads.TotalLimitReached);
            throw;
        }

        // Runs only after both uses are written, and sends the event on each download for which
        // the total limit reports HalfLimit.
        if (await _downloadTotalLimitHelper.IsLimitExpiredAsync().ConfigureAwait(false) == LimitState.HalfLimit)
        {
            _googleTracker.SendEvent(GoogleConstants.Downloads.HalfOfTotalLimitReached);
        }
    }

    /// <summary>
    /// The counters start again from zero once every added item has ended.
    /// </summary>
    private void ChangeCounters(int addedTotal, int addedCompleted)
    {
        // The event arguments are built inside the lock, but the events are raised after it, so
        // handlers never run while it is held.
        DownloadQueueEventArgs queueEventArgs;
        bool isStateChanged;
        lock (_countersLock)
        {
            _total += addedTotal;
            _completed += addedCompleted;
            queueEventArgs = new DownloadQueueEventArgs(_total, _completed);
            // For example, totals 3 and 2 give Downloading. When the third item ends, 3 and 3 give
            // Idle, QueueChanged carries (3, 3), and both counters go back to zero.
            var state = _completed == _total ? DownloadQueueState.Idle : DownloadQueueState.Downloading;
            if (state == DownloadQueueState.Idle)
            {
                _total = _completed = 0;
            }

            // StateChanged fires only on a change between Idle and Downloading, not on each count.
            isStateChanged = state != State;
            State = state;
        }

        QueueChanged?.Invoke(this, queueEventArgs);
        if (isStateChanged)
        {
            StateChanged?.Invoke(this, new DownloadQueueStateEventArgs(State));
        }
    }
}
