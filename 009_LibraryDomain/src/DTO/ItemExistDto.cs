/*
 * Pairs an item id with a flag telling whether that item exists.
 */
namespace Library.Domain.DTO
{
    public class ItemExistDto
    {
        #region Properties

        public string Id { get; set; }
        public bool IsItemExist { get; set; }

        #endregion

    }
}
