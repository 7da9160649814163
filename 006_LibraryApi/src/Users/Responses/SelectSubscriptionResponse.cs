using Library.Api.Abstract;
using System;

namespace Library.Api.Users.Responses
{
    /// <summary>
    /// Describes a selected subscription: tariff term ids, descriptions, prices, term lengths and
    /// an end date for both the current and the renewal term.
    /// </summary>
    public class SelectSubscriptionResponse
    {
        /// <summary>
        /// Every property here is nullable, so fields the response leaves out stay null rather than
        /// defaulting to false or zero.
        /// </summary>
        public bool? IsExtension { get; set; }

        public bool? IsExtendable { get; set; }

        public int? TariffTermId { get; set; }

        public int? RenewalTariffTermId { get; set; }

        public string Description { get; set; }

        public string DescriptionEn { get; set; }

        public decimal? Price { get; set; }

        public decimal? RenewalPrice { get; set; }

        public int? TermLengthIsDays { get; set; }

        public int? RenewalTermLengthIsDays { get; set; }

        public DateTime? Until { get; set; }

        public decimal? Balance { get; set; }
    }
}
