/*
 * One purchasable term of a tariff: price, Term length, drop and generation limits, and flags for
 * discount, recommendation and first purchase.
 */
namespace Library.Api.Tariffs.Responses
{
	/// <summary>
	/// Visibility is the number of TariffTermVisibility.
	/// </summary>
	public class TariffTermResponse
	{
		public int Id { get; set; }
		public string Name { get; set; }
		public string EnglishName { get; set; }
		public string CustomAdvantage { get; set; }
		public string EnglishCustomAdvantage { get; set; }
		public decimal Price { get; set; }
		public int Term { get; set; }
		/// <summary>
		/// These limits are nullable, like the matching counters in SubscriptionResponse.
		/// </summary>
		public int? TotalDrops { get; set; }
		public int? DailyDrops { get; set; }
		public int? TotalGens { get; set; }
		public int? DailyGens { get; set; }
		public bool IsDiscountAvailable { get; set; }
		public bool IsRecommended { get; set; }
		public bool IsForFirstPurchase { get; set; }
		public int Visibility { get; set; }
	}
}
