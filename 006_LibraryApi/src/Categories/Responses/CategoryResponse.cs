/*
 * Plain data holder for a category, where the nullable fields allow missing values.
 */
namespace Library.Api.Categories.Responses
{
	public class CategoryResponse
	{
		public int Id { get; set; }
		public string Name { get; set; }
		public string EnglishName { get; set; }
		public int? CategoryId { get; set; }
		public int? UserIndex { get; set; }
		public double? Score { get; set; }
	}
}
