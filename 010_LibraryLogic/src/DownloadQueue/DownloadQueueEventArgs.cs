/*
 * Event data holding a total count and a completed count, both fixed at construction.
 */
namespace Library.Logic.DownloadQueue;

public class DownloadQueueEventArgs : EventArgs
{
    public int Total { get; }
    
    public int Completed { get; }

    public DownloadQueueEventArgs(int total, int completed)
    {
        Total = total;
        Completed = completed;
    }
}
