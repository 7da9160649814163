/*
 * Declares a queue of model items to upload from archive paths. It has toggles for sending images
 * and properties, a read-only running flag, and events that carry each new flag value or describe
 * a queue change.
 */
namespace Library.Logic.UploadDraftsQueue
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Library.Domain.Models;

    public interface IUploadDraftsQueue
    {
        event EventHandler<bool> IsUploadImagesChanged;

        event EventHandler<bool> IsUploadPropertiesChanged;

        event EventHandler<bool> IsUploadingRunningChanged;

        event EventHandler<UploadDraftsQueueChangedEventArgs> QueueChanged;

        bool IsUploadImages { get; set; }

        bool IsUploadProperties { get; set; }

        bool IsUploadingRunning { get; }

        Task<IReadOnlyCollection<UploaderModelItem>> GetItemsAsync();

        Task<IReadOnlyCollection<PersonalUploaderModelItem>> GetPersonalItemsAsync();

        Task InitAsync();

        Task CleanAsync();

        /// <summary>
        /// isOnPause defaults to false, so leaving it out enqueues the item unpaused; only this
        /// call takes isForAdmin.
        /// </summary>
        Task SetItemAsync(ModelItem item, string archivePath, bool isForAdmin, bool isOnPause = false);

        Task UpdateItemPathAsync(ModelItem item, string archivePath, bool isOnPause = false);

        Task RefreshAndResumeItemAsync(ModelItem item);

        Task RemoveItemAsync(ModelItem item);

        Task ResumeAsync();

        Task StopAllAsync();
    }
}
