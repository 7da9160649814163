/*
 * Carries one news entry for serialization, with its kind, destination, texts, timing flags,
 * buttons and UTM sources.
 */
using System.Collections.Generic;

namespace Library.Domain.DTO
{
    /// <summary>
    /// DTO объекта для сериализации новости.
    /// </summary>
    public class NewsDto
    {
        #region Properties

        public int Id { get; set; }
        public int Index { get; set; }
        /// <summary>
        /// An unset Type reads as Modal and an unset Destination as All, since both enums give 0 to
        /// those members.
        /// </summary>
        public NewsType Type { get; set; }
        public string Image { get; set; }
        public string Description { get; set; }
        public string EnglishDescription { get; set; }
        public bool IsCritical { get; set; }
        public bool IsMaintenance { get; set; }
        public NewsDestinationType Destination { get; set; }
        public int Delay { get; set; }
        public bool IsShowOnExit { get; set; }
        /// <summary>
        /// Buttons and Utms stay null unless assigned.
        /// </summary>
        public ICollection<NewsButtonDto> Buttons { get; set; }
        public ICollection<NewsUtmDto> Utms { get; set; }

        #endregion
    }
}
