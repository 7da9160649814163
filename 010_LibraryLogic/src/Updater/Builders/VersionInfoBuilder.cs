using Library.Infrastructure.Extensions;
using Library.Services.ApplicationInfo.Models;

namespace Library.Logic.Updater.Builders;

/// <summary>
/// Строитель информации о версии.
/// </summary>
public class VersionInfoBuilder: IVersionInfoBuilder {
	/// <summary>
	/// Значение отсутствующей части версии.
	/// </summary>
	private const string DefaultVersion = "0";

	/// <summary>
	/// Создает информацию о версии программы.
	/// </summary>
	///<param name="version">Версия.</param>
	public VersionInfo Build(string version) {
		if (version.IsNullOrWhiteSpace()) {
			throw new ArgumentException("Version string is null or empty");
		}

		// Missing parts default to zero, so "2.5" gives 2.5.0.0. Parts after the fourth are
		// ignored, and a non-numeric part makes int.Parse throw FormatException.
		var parts = version.Split('.');

		var firstVersion = parts.Length > 0 ? parts[0] : DefaultVersion;
		var secondVersion = parts.Length > 1 ? parts[1] : DefaultVersion;
		var thirdVersion = parts.Length > 2 ? parts[2] : DefaultVersion;
		var fourthVersion = parts.Length > 3 ? parts[3] : DefaultVersion;

		return new VersionInfo(int.Parse(firstVersion), int.Parse(secondVersion), int.Parse(thirdVersion), int.Parse(fourthVersion));
	}
}
