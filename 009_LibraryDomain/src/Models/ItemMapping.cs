using System.ComponentModel;

namespace Library.Domain.Models
{
	/// <summary>
	/// Маппинг объекта.
	/// </summary>
	public enum ItemMapping
	{
		/// <summary>
		/// С размером карты.
		/// </summary>
		[Description("Real World Map Size")]
		RealWorldMapSize = 1,
		/// <summary>
		/// Классический.
		/// </summary>
		[Description("Классический")]
		Classic = 2,
		/// <summary>
		/// Триплан.
		/// </summary>
		[Description("Triplanar")]
		Triplanar = 3,
		/// <summary>
		/// Смешанный.
		/// </summary>
		[Description("Смешанный")]
		Blended = 4
	}
}
