/*
 * Holds the data for a selected purchase: item ids, descriptions in two fields, and an optional
 * price and balance.
 */
using Library.Api.Abstract;

namespace Library.Api.Users.Responses
{
    public class SelectPurchaseResponse
    {
        public string[] ItemIds { get; set; }

        public string Description { get; set; }

        public string DescriptionEn { get; set; }

        public decimal? Price { get; set; }

        public decimal? Balance { get; set; }
    }
}
