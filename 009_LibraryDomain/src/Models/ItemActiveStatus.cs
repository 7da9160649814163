namespace Library.Domain.Models
{
    /// <summary>
    /// Активности объекта.
    /// </summary>
    public enum ItemActiveStatus
    {
        /// <summary>
        /// Активен объект.
        /// </summary>
        Active = 0,
        /// <summary>
        /// Объект заблокирован.
        /// </summary>
        Disable = 1,
        /// <summary>
        /// Объект на модерации.
        /// </summary>
        OnModeration = 2,
        /// <summary>
        /// Объект отклонен.
        /// </summary>
        Rejected = 3,
        /// <summary>
        /// Черновик.
        /// </summary>
        Draft = 4,
        /// <summary>
        /// Предложен новый персональный объект.
        /// </summary>
        PersonalSuggestedNew = 5,
        /// <summary>
        /// Предложено изменение объекта.
        /// </summary>
        SuggestedChanging = 6,
        /// <summary>
        /// Предложено удаление объекта.
        /// </summary>
        SuggestedRemove = 7,
        /// <summary>
        /// Персональный объект в пределах лимита тарифа: доступен, но не опубликован.
        /// </summary>
        CanDrop = 8,
    }
}
