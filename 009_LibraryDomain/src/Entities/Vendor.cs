/*
 * Stores a vendor's id, names, URL and touch count, with the same members as VendorDto.
 */
namespace Library.Domain.Entities
{
    public class Vendor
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
