/*
 * Reports download state to bound views as a whole-number percentage alongside byte counts. The
 * three values are stored separately, and nothing here derives the percentage from BytesDownloaded
 * and FileSize, so each must be set on its own.
 */
using GalaSoft.MvvmLight;

namespace Library.Domain.Models
{
    public class DownloadProgress : ObservableObject
    {
        private int _progressPercentage;
        public int ProgressPercentage
        {
            get => _progressPercentage;
            set => Set(ref _progressPercentage, value);
        }

        private long _bytesDownloaded;
        public long BytesDownloaded
        {
            get => _bytesDownloaded;
            set => Set(ref _bytesDownloaded, value);
        }

        private long _fileSize;
        public long FileSize
        {
            get => _fileSize;
            set => Set(ref _fileSize, value);
        }
    }
}
