namespace Library.Logic.DownloadQueue.Enums
{
    /// <summary>
    /// Whether the download queue has work in hand.
    /// </summary>
    public enum DownloadQueueState
    {
        Idle,
        Downloading
    }
}
