namespace Library.Domain.Models
{
    /// <summary>
    /// Возможные значения срока действия тарифного плана.
    /// </summary>
    public enum TariffTermLength
    {
        /// <summary>
        /// Срок действия на 14 дней.
        /// </summary>
        On14Days = 14,
        /// <summary>
        /// Срок действия на 30 дней.
        /// </summary>
        On30Days = 30,
        /// <summary>
        /// Срок действия на 60 дней.
        /// </summary>
        On60Days = 60,
        /// <summary>
        /// Срок действия на 90 дней.
        /// </summary>
        On90Days = 90,
        /// <summary>
        /// Срок действия на 180 дней.
        /// </summary>
        On180Days = 180,
        /// <summary>
        /// Срок действия на 360 дней.
        /// </summary>
        On360Days = 360
    }
}
