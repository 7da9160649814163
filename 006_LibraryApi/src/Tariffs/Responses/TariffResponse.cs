/*
 * A tariff as the server describes it: names and descriptions in two languages, an optional
 * discount, display and feature flags, storage and size limits, its terms and its item discounts
 * by price range.
 */
namespace Library.Api.Tariffs.Responses
{
	public class TariffResponse
	{
		public int Id { get; set; }
		public string Name { get; set; }
		public string EnglishName { get; set; }
		public string Description { get; set; }
		public string EnglishDescription { get; set; }
		public decimal? Discount { get; set; }
		public int? DiscountUsingCount { get; set; }
		public string DiscountDescription { get; set; }
		public string DiscountDescriptionEn { get; set; }
		public bool IsHidden { get; set; }
		public bool IsInitial { get; set; }
		public bool IsExtendable { get; set; }
		public bool IsShowExpiry { get; set; }
		public bool IsProAvailable { get; set; }
		public bool IsDisabledCardSaving { get; set; }
		/// <summary>
		/// Space and size limits are longs; the personal item limit is an int count.
		/// </summary>
		public long AvailableUserSpace { get; set; }
		public int AvailablePersonalItems { get; set; }
		public long MaxImageSize { get; set; }
		public long MaxArchiveSize { get; set; }
		public int Order { get; set; }
		/// <summary>
		/// CalculatedTariffResponse hides this with its own array of calculated terms.
		/// </summary>
		public TariffTermResponse[] TariffTerms { get; set; }
		public ItemDiscountResponse[] ItemDiscounts { get; set; }
	}
}
