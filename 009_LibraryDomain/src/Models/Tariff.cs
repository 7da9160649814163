namespace Library.Domain.Models
{
	/// <summary>
	/// Класс модели объекта тарифа
	/// </summary>
	public class Tariff
	{
		/// <summary>
		/// Gets or sets the id
		/// </summary>
		public int Id { get; set; }

		/// <summary>
		/// Gets or sets the name
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Gets or sets the english name
		/// </summary>
		public string EnglishName { get; set; }

		/// <summary>
		/// Gets or sets the description
		/// </summary>
		public string Description { get; set; }

		/// <summary>
		/// Gets or sets the english description
		/// </summary>
		public string EnglishDescription { get; set; }

		/// <summary>
		/// Gets or sets the discount
		/// </summary>
		public decimal? Discount { get; set; }

		/// <summary>
		/// Gets or sets the discount using count
		/// </summary>
		public int? DiscountUsingCount { get; set; }

		/// <summary>
		/// Gets or sets the discount description
		/// </summary>
		public string DiscountDescription { get; set; }

		/// <summary>
		/// Gets or sets the english discount description
		/// </summary>
		public string DiscountDescriptionEn { get; set; }

		/// <summary>
		/// Gets or sets the IsHidden
		/// </summary>
		public bool IsHidden { get; set; }

		/// <summary>
		/// Gets or sets the IsInitial
		/// </summary>
		public bool IsInitial { get; set; }

		/// <summary>
		/// Gets or sets the IsExtendable
		/// </summary>
		public bool IsExtendable { get; set; }

		/// <summary>
		/// Gets or sets the IsShowExpiry
		/// </summary>
		public bool IsShowExpiry { get; set; }

		/// <summary>
		/// Gets or sets the IsProAvailable
		/// </summary>
		public bool IsProAvailable { get; set; }

		/// <summary>
		/// Gets or sets the IsDisabledCardSaving
		/// </summary>
		public bool IsDisabledCardSaving { get; set; }

		/// <summary>
		/// Gets or sets the AvailableUserSpace
		/// </summary>
		public long AvailableUserSpace { get; set; }

		/// <summary>
		/// Gets or sets the AvailablePersonalItems
		/// </summary>
		public int AvailablePersonalItems { get; set; }

		/// <summary>
		/// Gets or sets the MaxImageSize
		/// </summary>
		public long MaxImageSize { get; set; }

		/// <summary>
		/// Gets or sets the MaxArchiveSize
		/// </summary>
		public long MaxArchiveSize { get; set; }

		/// <summary>
		/// Gets or sets the Order
		/// </summary>
		public int Order { get; set; }

		/// <summary>
		/// Gets or sets the array of TariffTerms
		/// </summary>
		public TariffTerm[] TariffTerms { get; set; }

		/// <summary>
		/// Gets or sets arrays of ItemDiscount
		/// </summary>
		public ItemDiscount[] ItemDiscounts { get; set; }
	}
}
