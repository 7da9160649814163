/*
 * Links a string item id to an int collection id, and CreatedAt is kept as a string here rather
 * than a DateTime.
 */
namespace Library.Domain.Entities
{
    public class CollectionToItem
    {
        #region Properties

        public string ItemId { get; set; }
        public int CollectionId { get; set; }
        public string CreatedAt { get; set; }

        #endregion
    }
}
