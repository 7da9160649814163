using Library.Logic.Updater.Models;
using Library.Services.ApplicationInfo.Models;

namespace Library.Logic.Updater.Checkers;

/// <summary>
/// Проверяет необходимость загрузки обновления.
/// </summary>
public class UpdateNeededChecker: IUpdateNeededChecker {
	/// <summary>
	/// Проверяет необходимость загрузки обновления.
	/// </summary>
	/// <param name="current">Текущая версия.</param>
	/// <param name="updateInfo">Информация об обновлении.</param>
	public bool CheckIsUpdateNeeded(VersionInfo current, UpdateInfo? updateInfo) {
		if (current == null) {
			throw new ArgumentNullException(nameof(current));
		}

		// Missing update info means nothing to install.
		if (updateInfo == null) {
			return false;
		}

		// An update is needed when either the latest or the last critical version is newer than
		// the current one, so equal versions never trigger it.
		return updateInfo.LastCriticalVersion > current || updateInfo.Version > current;
	}
}
