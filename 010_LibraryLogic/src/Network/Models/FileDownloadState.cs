/*
 * An immutable pair of a file's total size and how many of its bytes have been downloaded.
 */
namespace Library.Logic.Network.Models
{
    public class FileDownloadState
    {
        public long FileSize { get; }

        public long DownloadedSize { get; }

        public FileDownloadState(long fileSize, long downloadedSize)
        {
            FileSize = fileSize;
            DownloadedSize = downloadedSize;
        }
    }
}
