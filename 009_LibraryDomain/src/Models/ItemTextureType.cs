/*
 * Names texture map kinds from 0 to 14. Unknown is 0, so a default non-null value reads as
 * Unknown, while the nullable DTO members start as null.
 */
namespace Library.Domain.Models
{
	/// <summary>
	/// Тип текстур.
	/// </summary>
	public enum ItemTextureType
	{
		Unknown = 0,
		Color = 1,
		Glossiness = 2,
		Roughness = 3,
		RefractionGlossiness = 4,
		Metalness = 5,
		Reflection = 6,
		Refraction = 7,
		Opacity = 8,
		Bump = 9,
		Normalmap = 10,
		Displacement = 11,
		SelfIllumination = 12,
		Translucency = 13,
		AmbientOcclusion = 14
	}
}
