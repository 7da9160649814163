namespace Library.Domain.Models
{
	/// <summary>
	/// Рендер объекта.
	/// </summary>
	public enum ItemRender
	{
		/// <summary>
		/// Corona.
		/// </summary>
		Corona = 0,
		/// <summary>
		/// VRay.
		/// </summary>
		VRay = 1,
		/// <summary>
		/// Corona и VRay.
		/// </summary>
		CoronaAndVRay = 2,
		/// <summary>
		/// Diffuse.
		/// </summary>
		Diffuse = 3
	}
}
