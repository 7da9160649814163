namespace Library.Domain.Models
{
    /// <summary>
    /// Состояние объекта
    /// </summary>
    public enum ItemState
    {
        /// <summary>
        /// Не в кэше.
        /// </summary>
        NotCached = 1,
        /// <summary>
        /// В очереди
        /// </summary>
        Queued = 2,
        /// <summary>
        /// Скачивается
        /// </summary>
        Downloading = 3,
        /// <summary>
        /// В кэше.
        /// </summary>
        Cached = 4,
        /// <summary>
        /// Ошибка при скачивании.
        /// </summary>
        DownloadingError = 5,
        /// <summary>
        /// Распаковывается.
        /// </summary>
        Extraction = 6,
        /// <summary>
        /// Ошибка при распаковке.
        /// </summary>
        ExtractionError = 7,
        /// <summary>
        /// Скачивание приостановлено.
        /// </summary>
        Paused = 8,
        /// <summary>
        /// Отобран фильтром для скачивания.
        /// </summary>
        DownloadFilter = 9
    }
}
