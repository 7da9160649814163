/*
 * Event data carrying one DownloadQueueState value, set at construction and read-only afterwards.
 */
using Library.Logic.DownloadQueue.Enums;

namespace Library.Logic.DownloadQueue;

public class DownloadQueueStateEventArgs : EventArgs
{
    public DownloadQueueState State { get; }
        
    public DownloadQueueStateEventArgs(DownloadQueueState state)
    {
        State = state;
    }
}
