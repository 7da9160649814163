namespace Library.Domain.Models
{
	/// <summary>
	/// Тип объекта.
	/// </summary>
	public enum ItemType
	{
		/// <summary>
		/// Не указан.
		/// </summary>
		Unknown = 0,
		/// <summary>
		/// Модель.
		/// </summary>
		Model = 1,
		/// <summary>
		/// Актив.
		/// </summary>
        Asset = 2,
		/// <summary>
		/// Материал.
		/// </summary>
		Material = 3,
		/// <summary>
		/// Многотекстурка (мультитекстура).
		/// </summary>
		Multitexture = 4,
		/// <summary>
		/// Сцена.
		/// </summary>
		Scene = 5,
		/// <summary>
		/// Прочее.
		/// </summary>
		Other = 6,
		/// <summary>
		/// Цвет.
		/// </summary>
		Color = 7,
		/// <summary>
		/// Декаль.
		/// </summary>
		Decal = 8
	}
}
