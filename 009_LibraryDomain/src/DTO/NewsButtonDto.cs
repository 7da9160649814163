/*
 * Holds a button's text and target URI as plain strings.
 */
namespace Library.Domain.DTO
{
    public class NewsButtonDto
    {
        #region Properties

        public string Text { get; set; }
        public string Uri { get; set; }

        #endregion
    }
}
