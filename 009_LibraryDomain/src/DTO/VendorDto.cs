/*
 * Carries a vendor's id, two names, URL and touch count, matching the Vendor entity member for
 * member.
 */
namespace Library.Domain.DTO
{
    public class VendorDto
    {
        #region Properties

        public int Id { get; set; }
        public string Name { get; set; }
        public string EnglishName { get; set; }
        public string Url { get; set; }
        public int Touches { get; set; }

        #endregion
    }
}
