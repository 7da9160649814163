/*
 * Carries a complaint as flat values, and Type is a raw int with no enum here.
 */
namespace Library.Domain.DTO
{
    public class ComplaintDto
    {
        #region Properties

        public int Id { get; set; }
        public string ItemId { get; set; }
        public string UserId { get; set; }
        public int Type { get; set; }
        public string Description { get; set; }

        #endregion
    }
}
