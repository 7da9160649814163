namespace Library.Domain.Models
{
    /// <summary>
    /// Состояние итема приложения-аплоадера.
    /// </summary>
    public enum UploaderItemState
    {
        /// <summary>
        /// В очереди на загрузку.
        /// </summary>
        Queued = 0,
        /// <summary>
        /// В процессе загрузки.
        /// </summary>
        Uploading = 1,
        /// <summary>
        /// Ошибка загрузки.
        /// </summary>
        UploadingError = 2,
        /// <summary>
        /// Загрузка завершена.
        /// </summary>
        Completed = 3,
        /// <summary>
        /// Файл уже существует.
        /// </summary>
        Skipped = 4
    }
}
