/*
 * Groups tag lists for one item: its own tags and three separate category tag arrays of TagsDto.
 */
namespace Library.Domain.DTO
{
    public class ItemTagsDto
    {
        #region Properties

        public TagsDto[] ItemTags { get; set; }
        public TagsDto[] CategoryTags { get; set; }
        public TagsDto[] CategoryTagsB { get; set; }
        public TagsDto[] CategoryTagsC { get; set; }

        #endregion
    }
}
