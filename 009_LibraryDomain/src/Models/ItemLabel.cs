namespace Library.Domain.Models
{
    /// <summary>
    /// Ярлык объекта.
    /// </summary>
    public enum ItemLabel
    {
        /// <summary>
        /// Не указан.
        /// </summary>
		None = 0,
        /// <summary>
        /// Объект только для подписчиков со статусом "Про".
        /// </summary>
		Pro = 1,
        /// <summary>
        /// Объект только для подписчиков со статусом "Стандарт".
        /// </summary>
		Paid = 2,
        /// <summary>
        /// Бесплатный объект.
        /// </summary>
		Free = 3,
        /// <summary>
        /// Тестовая модель  - модель, которую принёс нам скрипт
        /// </summary>
		Test = 4,
        /// <summary>
        /// Черновик.
        /// </summary>
        Draft = 5,
        /// <summary>
        /// Уже оплаченные объекты или объекты оплаченные в течении подписки со статусом "Про".
        /// </summary>
        OwnedPro = 6,
        /// <summary>
        /// Уже оплаченные объекты или объекты оплаченные в течении подписки со статусом "Стандарт".
        /// </summary>
        OwnedPaid = 7,
        /// <summary>
        /// Уже оплаченные объекты или объекты оплаченные в течении подписки со статусом "Бесплатно".
        /// </summary>
        OwnedFree = 8,
        /// <summary>
        /// На модерации.
        /// </summary>
        Moderation = 9,
        /// <summary>
        /// Отклоненные объекты.
        /// </summary>
        Rejected = 10,
        /// <summary>
        /// Персональный объект.
        /// </summary>
        Personal = 11,
        /// <summary>
        /// Заблокированный персональный объект.
        /// </summary>
        PersonalDisabled = 12
    }
}
