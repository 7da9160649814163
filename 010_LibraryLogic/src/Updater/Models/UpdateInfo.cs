using Library.Services.ApplicationInfo.Models;

namespace Library.Logic.Updater.Models;

/// <summary>
/// Информация о доступном обновлении.
/// </summary>
public class UpdateInfo {
	/// <summary>
	/// Версия.
	/// </summary>
	public VersionInfo Version { get; set; }

	/// <summary>
	/// Последняя крититическая версия.
	/// </summary>
	public VersionInfo LastCriticalVersion { get; set; }

	/// <summary>
	/// Описание обновления на русском.
	/// </summary>
	public string Description { get; set; }

	/// <summary>
	/// Описание обновления на английском.
	/// </summary>
	public string EnglishDescription { get; set; }

	/// <summary>
	/// Ссылка на картинку обновления.
	/// </summary>
	public string Image { get; set; }

	/// <summary>
	/// Путь обновления.
	/// </summary>
	public string Path { get; set; }

	/// <summary>
	/// Конструктор класса информации о доступном обновлении.
	/// </summary>
	/// <param name="version">Версия.</param>
	/// <param name="lastCriticalVersion">Последняя крититическая версия.</param>
	/// <param name="description">Описание обновления на русском.</param>
	/// <param name="englishDescription">Описание обновления на английском.</param>
	/// <param name="image">Ссылка на картинку обновления.</param>
	public UpdateInfo(
		VersionInfo version,
		VersionInfo lastCriticalVersion,
		string description,
		string englishDescription,
		string image,
		string path) {
		// Values are stored as given, without checks. When built by UpdateInfoBuilder, Image and
		// Path hold absolute URI strings, and the descriptions use newlines instead of <br>.
		Version = version;
		LastCriticalVersion = lastCriticalVersion;
		Description = description;
		EnglishDescription = englishDescription;
		Image = image;
		Path = path;
	}
}
