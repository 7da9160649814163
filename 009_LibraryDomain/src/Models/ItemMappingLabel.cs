namespace Library.Domain.Models
{
	/// <summary>
	/// Ярлык маппинга.
	/// </summary>
	public enum ItemMappingLabel
	{
		/// <summary>
		/// None is 0 and has no counterpart in ItemMapping, which starts at 1. Multitexture (5)
		/// also exists only here.
		/// </summary>
		None = 0,
		/// <summary>
		/// С размером карты.
		/// </summary>
		RealWorldMapSize = 1,

		/// <summary>
		/// Классический.
		/// </summary>
		Classic = 2,

		/// <summary>
		/// Триплан.
		/// </summary>
		Triplanar = 3, 

		/// <summary>
		/// Смешанный.
		/// </summary>
		Blended = 4,

		/// <summary>
		/// Мультитекстура (Смешанная текстура).
		/// </summary>
		Multitexture = 5
	}
}
