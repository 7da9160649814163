using System;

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
		public long AvailableUserSpace { get; set; }
		public int AvailablePersonalItems { get; set; }
		public long MaxImageSize { get; set; }
		public long MaxArchiveSize { get; set; }
		public int Order { get; set; }
		public TariffTermResponse[] TariffTerms { get; set; }
		public ItemDiscountResponse[] ItemDiscounts { get; set; }
	}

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
		public int? TotalDrops { get; set; }
		public int? DailyDrops { get; set; }
		public int? TotalGens { get; set; }
		public int? DailyGens { get; set; }
		public bool IsDiscountAvailable { get; set; }
		public bool IsRecommended { get; set; }
		public bool IsForFirstPurchase { get; set; }
		public int Visibility { get; set; }
	}

	public class ItemDiscountResponse
	{
		public decimal PriceBeginRange { get; set; }
		public decimal PriceEndRange { get; set; }
		public decimal Discount { get; set; }
	}

	public class CalculatedTariffsResponse
	{
		public CalculatedTariffResponse[] Tariffs { get; set; }
	}

	public class CalculatedTariffResponse : TariffResponse
	{
		public string CriterionName { get; set; }
		public int AvailablePaidItemsInMonth { get; set; }
		public bool IsAvailablePersonalItemsUnlimited { get; set; }
		public bool IsExtendableNow { get; set; }
		public bool IsShowInviteArrow { get; set; }
		public bool IsUpgradeAvailable { get; set; }
		public bool IsSubscribeAvailable { get; set; }
		public new CalculatedTariffTermResponse[] TariffTerms { get; set; }
	}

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
		public DateTime? Until { get; set; }
		public bool IsUnLimit { get; set; }
		public bool IsUpgradeAvailable { get; set; }
		public bool IsSubscribeAvailable { get; set; }
		public decimal? Discount { get; set; }
		public string DiscountDescription { get; set; }
		public string DiscountDescriptionEn { get; set; }
	}
}
