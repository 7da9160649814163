namespace Library.Domain.Entities
{
	public class Category
	{
		/// <summary>
		/// Gets or sets the category identifier.
		/// </summary>
		/// <value>
		/// The category identifier.
		/// </value>
		public int Id { get; set; }

		/// <summary>
		/// Gets or sets the category object name.
		/// </summary>
		/// <value>
		/// The name.
		/// </value>
		public string Name { get; set; }

		public string EnglishName { get; set; }
		/// <summary>
		/// Nullable, so a category with no CategoryId is told apart from an id of zero.
		/// </summary>
		public int? CategoryId { get; set; }
		public int? UserIndex { get; set; }
	}
}
