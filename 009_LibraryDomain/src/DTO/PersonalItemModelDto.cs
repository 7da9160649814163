using Library.Domain.Models;

namespace Library.Domain.DTO
{
    /// <summary>
    /// Hash is the MD5 of Link, the same rule as in ItemModelDto.
    /// </summary>
    public class PersonalItemModelDto
    {
        #region Properties

        /// <summary>
        /// Хэш MD5 от URL.
        /// </summary>
        public string Hash { get; set; }
        /// <summary>
        /// Ссылка.
        /// </summary>
        public string Link { get; set; }
        /// <summary>
        /// Тип итема.
        /// </summary>
        public ItemType ItemType { get; set; }

        #endregion
    }
}
