namespace Library.Domain.Models
{
	/// <summary>
	/// Форма объекта.
	/// </summary>
	public enum ItemForm
	{
		/// <summary>
		/// Не указана.
		/// </summary>
		None = 0,
		/// <summary>
		/// Круг.
		/// </summary>
		Circle = 1,
		/// <summary>
		/// Овал.
		/// </summary>
		Oval = 2,
		/// <summary>
		/// Квадрат.
		/// </summary>
		Square = 3,
		/// <summary>
		/// Прямоугольник.
		/// </summary>
		Rectangle = 4,
		/// <summary>
		/// Треугольник.
		/// </summary>
		Triangle = 5,
		/// <summary>
		/// Ромб.
		/// </summary>
		Rhombus = 6,
		/// <summary>
		/// Многоугольник.
		/// </summary>
		Polygon = 7,
		/// <summary>
		/// Звезда.
		/// </summary>
		Star = 8,
		/// <summary>
		/// Уголок.
		/// </summary>
		Angular = 9,
		/// <summary>
		/// Без формы.
		/// </summary>
		Shapeless = 10,
		/// <summary>
		/// Жёсткая.
		/// </summary>
		Rigid = 11

	}
}
