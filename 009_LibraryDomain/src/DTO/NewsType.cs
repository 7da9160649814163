namespace Library.Domain.DTO
{
    /// <summary>
    /// Тип новости.
    /// </summary>
    public enum NewsType
    {
        /// <summary>
        /// Модальное окно на сайте.
        /// </summary>
        Modal = 0,
        /// <summary>
        /// Выплывающее окно на сайте.
        /// </summary>
        Popup = 1,
        /// <summary>
        /// Плашка на сайте.
        /// </summary>
        Horizontal = 2,
        /// <summary>
        /// Любой тип.
        /// </summary>
        All = 99
    }
}
