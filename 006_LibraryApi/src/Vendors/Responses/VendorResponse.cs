/*
 * Describes one vendor: a numeric id, names in two fields, a URL and an integer Touches count.
 */
using Library.Api.Abstract;

namespace Library.Api.Vendors.Responses
{
    public class VendorResponse
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string EnglishName { get; set; }

        public string Url { get; set; }

        public int Touches { get; set; }
    }
}
