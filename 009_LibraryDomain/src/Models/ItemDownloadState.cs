namespace Library.Domain.Models
{
    /// <summary>
    /// Состояние загрузки объекта.
    /// </summary>
    public enum ItemDownloadState
    {
        /// <summary>
        /// Подготовлен.
        /// </summary>
        Prepared = 0,
        /// <summary>
        /// Начат.
        /// </summary>
        Started = 1,
        /// <summary>
        /// Завершен успешно.
        /// </summary>
        Success = 2,
        /// <summary>
        /// Завершен с ошибкой.
        /// </summary>
        Failed = 3
    }
}
