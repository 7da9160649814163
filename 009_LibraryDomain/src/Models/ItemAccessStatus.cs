namespace Library.Domain.Models
{
    /// <summary>
    /// Статус доступа.
    /// </summary>
    public enum ItemAccessStatus
    {
        /// <summary>
        /// Бесплатный объект.
        /// </summary>
        Free = 0,
        /// <summary>
        /// Объект только для подписчиков со статусом "Стандарт".
        /// </summary>
        Standard = 1,
        /// <summary>
        /// Объект только для подписчиков со статусом "Про".
        /// </summary>
        Pro = 2,
        /// <summary>
        /// Продаваемый объект.
        /// </summary>
        Paid = 3,
        /// <summary>
        /// Одобренный объект.
        /// </summary>
        Approved = 4,
        /// <summary>
        /// Объект частично только для чтения.
        /// </summary>
        PartialReadOnly = 5
    }
}
