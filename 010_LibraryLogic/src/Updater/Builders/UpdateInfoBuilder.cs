using Library.Api.Update.Responses;
using Library.Infrastructure.Extensions;
using Library.Logic.Updater.Models;

namespace Library.Logic.Updater.Builders;

/// <summary>
/// Строитель информации обновления.
/// </summary>
public class UpdateInfoBuilder: IUpdateInfoBuilder {
	/// <summary>
	/// Строитель информации о версии.
	/// </summary>
	private readonly IVersionInfoBuilder _versionInfoBuilder;

	/// <summary>
	/// Конструктор строителя информации обновления.
	/// </summary>
	public UpdateInfoBuilder(IVersionInfoBuilder versionInfoBuilder) {
		_versionInfoBuilder = versionInfoBuilder;
	}

	/// <summary>
	/// Создает информацию о доступном обновлении.
	/// </summary>
	public UpdateInfo? Build(UpdateResponse update, string baseUrl) {
		if (update == null) {
			return null;
		}

		// new Uri needs an absolute address here; an empty or relative base throws
		// UriFormatException before anything is built.
		var baseAddress = new Uri(baseUrl.EmptyIfNull());
		// Image and Path resolve against the base, and an absolute value in either replaces the
		// base entirely.
		var localPath = new Uri(baseAddress, update.Image);
		var path = new Uri(baseAddress, update.Path);

		return new UpdateInfo(
			_versionInfoBuilder.Build(update.Version),
			_versionInfoBuilder.Build(update.LastCriticalVersion),
			update.Description?.Replace("<br>", "\n") ?? "",
			update.EnglishDescription?.Replace("<br>", "\n") ?? "",
			localPath.ToString(),
			path.ToString());
	}
}
