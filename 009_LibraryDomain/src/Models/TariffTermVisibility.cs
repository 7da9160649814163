namespace Library.Domain.Models
{
    /// <summary>
    /// Видимость времени тарифа.
    /// </summary>
    public enum TariffTermVisibility
    {
        /// <summary>
        /// Отображается на сайте и в приложении.
        /// </summary>
        All = 0,
        /// <summary>
        /// Отображается только в приложении.
        /// </summary>
        Client = 1,
        /// <summary>
        /// Отображается только на сайте.
        /// </summary>
        Site = 2,
        /// <summary>
        /// Скрытый.
        /// </summary>
        Hidden = 10
    }
}
