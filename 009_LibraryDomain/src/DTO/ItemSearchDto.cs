/*
 * Pairs an item id with an optional score, which is null when no score is given.
 */
namespace Library.Domain.DTO
{
    public class ItemSearchDto
    {
        #region Properties
        public string Id { get; set; }
        public double? Score { get; set; }
        #endregion
    }
}
