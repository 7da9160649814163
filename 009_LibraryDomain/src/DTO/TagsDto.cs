/*
 * Wraps one tag name, and ItemTagsDto groups arrays of these.
 */
namespace Library.Domain.DTO
{
    public class TagsDto
    {
        #region Properties

        public string Name { get; set; }

        #endregion
    }
}
