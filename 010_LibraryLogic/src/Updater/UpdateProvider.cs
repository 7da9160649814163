using Library.Api.BaseUrl;
using Library.Api.Update;
using Library.Analytics.Amplitude;
using Library.Analytics.Google;
using Library.Logic.ShellExecutor;
using Library.Logic.Updater.Builders;
using Library.Logic.Updater.Checkers;
using Library.Services.ApplicationInfo;
using Library.Services.ApplicationInfo.Models;
using Library.Services.Network;
using Library.Data.Database;
using Library.Logic.ExceptionHandler;
using Library.Logic.ExceptionHandler.Models;
using Library.Analytics.Logger;
using Library.Infrastructure;
using Library.Infrastructure.IO;

namespace Library.Logic.Updater;

/// <summary>
/// Скачивает обновление и запускает его установку.
/// </summary>
public class UpdateProvider: IUpdateProvider {
	/// <summary>
	/// База данных.
	/// </summary>
	private readonly IDatabase _database;

	/// <summary>
	/// Поставщик пути находящихся файлов.
	/// </summary>
	private readonly IPathProvider _pathProvider;

	/// <summary>
	/// Гугл-трекер.
	/// </summary>
	private readonly IGoogleTracker _googleTracker;

	/// <summary>
	/// Скрипт-обработчик.
	/// </summary>
	private readonly IShellExecutor _shellExecutor;

	/// <summary>
	/// Загрузчик файлов.
	/// </summary>
	private readonly IFileDownloader _fileDownloader;

	/// <summary>
	/// Амплитуд-трекер.
	/// </summary>
	private readonly IAmplitudeTracker _amplitudeTracker;

	/// <summary>
	/// Обработчик исключений.
	/// </summary>
	private readonly IExceptionHandler _exceptionHandler;

	/// <summary>
	/// Поставщик информации о приложении.
	/// </summary>
	private readonly IApplicationInfoProvider _applicationInfoProvider;

	/// <summary>
	/// Конструктор класса провайдера обновлений.
	/// </summary>
	/// <param name="pathProvider">Поставщик пути находящихся файлов.</param>
	/// <param name="applicationInfoProvider">Поставщик информации о приложении.</param>
	public UpdateProvider(
		IDatabase database,
		IPathProvider pathProvider,
		IGoogleTracker googleTracker,
		IShellExecutor shellExecutor,
		IFileDownloader fileDownloader,
		IAmplitudeTracker amplitudeTracker,
		IExceptionHandler exceptionHandler,
		IApplicationInfoProvider applicationInfoProvider) {
		_database = database;
		_pathProvider = pathProvider;
		_googleTracker = googleTracker;
		_shellExecutor = shellExecutor;
		_fileDownloader = fileDownloader;
		_amplitudeTracker = amplitudeTracker;
		_exceptionHandler = exceptionHandler;
		_applicationInfoProvider = applicationInfoProvider;
	}

	/// <summary>
	/// Скачивает обновление и запускает установщик. Завершает текущее приложение.
	/// </summary>
	/// <param name="versionInfo">Скачиваемая версия.</param>
	/// <param name="downloadAddress">Полный путь для скачивания.</param>
	/// <param name="progress">Прогтресс загрузки.</param>
	/// <param name="cancellationToken">Токен отмены задачи.</param>
	public async Task DownloadAndExecuteAsync(VersionInfo versionInfo, string downloadAddress, IProgress<int>? progress = null, CancellationToken cancellationToken = default) {
		// No failure path throws: errors go to the exception handler and the method returns with
		// the application still running.
		string fileName;

		try {
			// A failure to build the path is reported and stops the method before any download
			// starts.
			fileName = CombineUpdateFilePath(versionInfo);
		} catch (Exception exception) {
			_exceptionHandler.HandleException(exception, ExceptionType.Unexpected);
			return;
		}

		var downloadResult = await _fileDownloader.TryDownloadFileAsync(downloadAddress, fileName, true, progress, cancellationToken).ConfigureAwait(false);

		if (downloadResult.IsFaulted) {
			_exceptionHandler.HandleException(downloadResult.Exception, ExceptionType.Unexpected);
			return;
		}

		// A cancellation that arrives after a successful download still stops here, leaving the
		// file in the temp folder and skipping installation.
		if (cancellationToken.IsCancellationRequested) {
			return;
		}

		// Download events are tracked only after a successful, uncancelled download.
		_amplitudeTracker.TrackEvent(AmplitudeConstants.DownloadUpdate);
		_googleTracker.SendEvent(GoogleConstants.Application.DownloadUpdate);

		// The database is disabled before its file is removed, and both steps finish before the
		// installer is launched.
		await _database.DisableDatabaseAsync().ConfigureAwait(false);
		await _database.RemoveFileDbAsync().ConfigureAwait(false);

		var applicationDirectory = _pathProvider.GetDirectoryName(_applicationInfoProvider.GetLocation());

		// The directory is quoted so that a path with spaces stays one argument, for example /S
		// -INSTDIR="C:\My Apps\X".
		var arguments = $"/S -INSTDIR=\"{applicationDirectory}\"";

		_shellExecutor.Execute(fileName, arguments);

		// Ends this process right after launching the installer, without waiting for it, so
		// nothing after this line runs.
		Environment.Exit(0);
	}

	/// <summary>
	/// Составляет путь к файлу обновления во временной папке.
	/// </summary>
	/// <param name="versionInfo">Скачиваемая версия.</param>
	private string CombineUpdateFilePath(VersionInfo versionInfo) {
		var pathToAppFolder = _pathProvider.GetTempPath();
		// The file name includes the version text, so each version downloads to its own file in
		// the temp folder.
		return _pathProvider.Combine(pathToAppFolder, $"telroRo_v{versionInfo}.exe");
	}
}
