namespace Library.Domain.Models
{
	/// <summary>
	/// Доступ к объекту.
	/// </summary>
	public enum ItemAccess
	{
		/// <summary>
		/// Бесплатные объекты.
		/// </summary>
		Free = 1,
		/// <summary>
		/// Объекты, доступные с подпиской "Стандарт".
		/// </summary>
		Standard = 2,
		/// <summary>
		/// Объекты, доступные с подпиской "Про".
		/// </summary>
		Professional = 3
	}
}
