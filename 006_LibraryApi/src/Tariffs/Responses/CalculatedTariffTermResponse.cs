/*
 * A tariff term with prices worked out for the user: per month, per criterion, savings against the
 * undiscounted price, and the upgrade cost with its savings, plus an optional end date and
 * discount.
 */
using System;

namespace Library.Api.Tariffs.Responses
{
	public class CalculatedTariffTermResponse : TariffTermResponse
	{
		public decimal PriceInMonth { get; set; }
		public decimal PriceByCriterion { get; set; }
		public decimal PriceBenefit { get; set; }
		public decimal PriceBenefitPercent { get; set; }
		public decimal PriceWithoutDiscount { get; set; }
		public decimal UpgradePrice { get; set; }
		public decimal UpgradePriceBenefit { get; set; }
		public decimal UpgradePriceBenefitPercent { get; set; }
		/// <summary>
		/// Until and Discount may be null.
		/// </summary>
		public DateTime? Until { get; set; }
		public bool IsUnLimit { get; set; }
		public bool IsUpgradeAvailable { get; set; }
		public bool IsSubscribeAvailable { get; set; }
		public decimal? Discount { get; set; }
		public string DiscountDescription { get; set; }
		public string DiscountDescriptionEn { get; set; }
	}
}
