/*
 * Wraps a single article string so it travels as an object.
 */
namespace Library.Domain.DTO
{
    public class ItemArticleDto
    {
        #region Properties

        public string Article { get; set; }

        #endregion
    }
}
