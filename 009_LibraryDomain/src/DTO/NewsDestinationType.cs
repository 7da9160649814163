namespace Library.Domain.DTO
{
    /// <summary>
    /// Назначение новости.
    /// </summary>
    public enum NewsDestinationType
    {
        /// <summary>
        /// На сайт и в десктоп.
        /// </summary>
        All = 0,
        /// <summary>
        /// Только в десктоп.
        /// </summary>
        ClientAll = 1,
        /// <summary>
        /// Только на сайт.
        /// </summary>
        Site = 2,
        /// <summary>
        /// Только в десктоп с оплаченной подпиской.
        /// </summary>
        ClientPaid = 3,
        /// <summary>
        /// Только в десктоп без оплаченной подписки.
        /// </summary>
        ClientFree = 4,
        /// <summary>
        /// Только в десктоп после первого входа в приложение.
        /// </summary>
        ClientInitial = 5,
    }
}
