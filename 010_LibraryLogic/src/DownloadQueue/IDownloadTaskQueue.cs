using Library.Domain.Models;
using Library.Infrastructure;
using Library.Logic.DownloadQueue.Enums;

namespace Library.Logic.DownloadQueue;

/// <summary>
/// Downloads items into the cache one at a time: link, archive, hash check, extraction into the
/// item's cache folder. The item's State follows each step.
/// </summary>
public interface IDownloadTaskQueue
{
    DownloadQueueState State { get; }

    event EventHandler<DownloadQueueEventArgs> QueueChanged;

    event EventHandler<DownloadQueueStateEventArgs> StateChanged;

    /// <summary>
    /// Completes when the item's download has ended, well or not. A download the user asked for
    /// counts against the minute and daily limits and is refused with an exception once either
    /// is reached.
    /// </summary>
    Task AddTaskAsync(ModelItem item, bool isUserDownload);

    /// <summary>
    /// Extracts the archive into the folder that holds it.
    /// </summary>
    Task<TryResult> ExtractArchiveAsync(ItemType itemType, string archivePath);
}
