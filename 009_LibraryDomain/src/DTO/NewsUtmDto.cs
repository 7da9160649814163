/*
 * Holds one UTM source string for a news entry.
 */
namespace Library.Domain.DTO
{
    public class NewsUtmDto
    {
        #region Properties

        public string Source { get; set; }

        #endregion
    }
}
