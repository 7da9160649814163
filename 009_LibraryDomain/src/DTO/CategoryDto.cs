/*
 * Carries a category's id, its two names and optional extra values, and the three nullable members
 * are null rather than zero when unset.
 */
namespace Library.Domain.DTO
{
    public class CategoryDto
    {
        #region Properties

        public int Id { get; set; }
        public string Name { get; set; }
        public string EnglishName { get; set; }
        public int? CategoryId { get; set; }
        public int? UserIndex { get; set; }
        public double? Score { get; set; }

        #endregion
    }
}
