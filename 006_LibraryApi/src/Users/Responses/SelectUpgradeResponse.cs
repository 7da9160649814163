using Library.Api.Abstract;
using System;

namespace Library.Api.Users.Responses
{
    /// <summary>
    /// Has the same shape as SelectSubscriptionResponse without IsExtension, but every field except
    /// Balance is non-nullable.
    /// </summary>
    public class SelectUpgradeResponse
    {
        /// <summary>
        /// Unset fields keep their defaults of false, 0 or DateTime.MinValue, so a missing value
        /// cannot be told apart from a real zero.
        /// </summary>
        public bool IsExtendable { get; set; }

        public int TariffTermId { get; set; }

        public int RenewalTariffTermId { get; set; }

        public string Description { get; set; }

        public string DescriptionEn { get; set; }

        public decimal Price { get; set; }

        public decimal RenewalPrice { get; set; }

        public int TermLengthIsDays { get; set; }

        public int RenewalTermLengthIsDays { get; set; }

        public DateTime Until { get; set; }

        public decimal? Balance { get; set; }
    }
}
