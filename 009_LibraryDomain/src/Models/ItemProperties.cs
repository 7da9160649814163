/*
 * Plain data with no change notification. Every property is nullable, so a missing value stays
 * distinct from zero. Item type, form, render and mapping are stored as integers rather than as
 * enums.
 */
using Library.Domain.Enums;

namespace Library.Domain.Models
{
    public class ItemProperties
    {
        public string? Url { get; set; }
		public decimal? Price { get; set; }
		public int? VendorId { get; set; }
		public int? ItemType { get; set; }
		public int? ItemForm { get; set; }
		public int? ItemRender { get; set; }
		public int? ItemMapping { get; set; }
		public int? CategoryId { get; set; }		
		public string? Description { get; set; }
		public ItemAccess? AccessLevel { get; set; }
		public int? UserGroupId { get; set; }
		public int? Grade { get; set; }
		public int? TrianglesNumber { get; set; }		
		public string? RetailArticle { get; set; }
		public float? SizeX { get; set; }
		public float? SizeY { get; set; }
		public float? SizeZ { get; set; }		
	}
}
