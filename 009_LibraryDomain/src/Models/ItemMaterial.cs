namespace Library.Domain.Models
{
	/// <summary>
	/// Материал объекта.
	/// </summary>
	public enum ItemMaterial
	{
		/// <summary>
		/// Бетон.
		/// </summary>
		Concrete = 1,
		/// <summary>
		/// Бумага.
		/// </summary>
		Paper = 2,
		/// <summary>
		/// Гипс.
		/// </summary>
		Gypsum = 3,
		/// <summary>
		/// Дерево.
		/// </summary>
		Wood = 4,
		/// <summary>
		/// Камень.
		/// </summary>
		Stone = 5,
		/// <summary>
		/// Кирпич.
		/// </summary>
		Brick = 6,
		/// <summary>
		/// Кожа.
		/// </summary>
		Leather = 7,
		/// <summary>
		/// Металл.
		/// </summary>
		Metal = 8,
		/// <summary>
		/// Пластик.
		/// </summary>
		Plastic = 9,
		/// <summary>
		/// Стекло.
		/// </summary>
		Glass = 10,
		/// <summary>
		/// Ткань.
		/// </summary>
		Textile = 11,
		/// <summary>
		/// Керамика.
		/// </summary>
		Ceramics = 12,
		/// <summary>
		/// Ротанг.
		/// </summary>
		Rattan = 13,
		/// <summary>
		/// Резина.
		/// </summary>
		Rubber = 14,
		/// <summary>
		/// Органика.
		/// </summary>
		Organic = 15
	}
}
