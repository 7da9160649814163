namespace Library.Api.Categories.Requests
{
	/// <summary>
	/// CategoryId is the parent of the new category.
	/// </summary>
	public class CategoryRequest
	{
		public string Name { get; set; }
		public int CategoryId { get; set; }
	}
}
