using Library.Api.BaseUrl;
using Library.Api.Update;
using Library.Api.Update.Responses;
using Library.Infrastructure;
using Library.Infrastructure.Extensions;
using Library.Logic.Updater.Builders;
using Library.Logic.Updater.Models;
using Library.Services.Network;
using Library.Logic.ExceptionHandler;
using Library.Logic.ExceptionHandler.Models;
using Library.Analytics.Logger;

namespace Library.Logic.Updater.Checkers;

/// <summary>
/// Проверяет наличие доступных обновлений на сервере.
/// </summary>
public class UpdateChecker: IUpdateChecker {
	/// <summary>
	/// Api обновлений.
	/// </summary>
	private readonly IUpdateApi _updateApi;

	/// <summary>
	/// Поставщик базового адреса сервера.
	/// </summary>
	private readonly IBaseUrlProvider _baseUrlProvider;

	/// <summary>
	/// Строитель информации обновления.
	/// </summary>
	private readonly IUpdateInfoBuilder _updateInfoBuilder;

	/// <summary>
	/// Обработчик исключений.
	/// </summary>
	private readonly IExceptionHandler _exceptionHandler;

	/// <summary>
	/// Checked before every request, so no call to the update API is made while offline.
	/// </summary>
	private readonly INetworkCheckService _networkCheckService;


	/// <summary>
	/// Конструктор проверки на наличие доступного обновления.
	/// </summary>
	/// <param name="updateApi">Api обновлений.</param>
	public UpdateChecker(IUpdateApi updateApi, IBaseUrlProvider baseUrlProvider, IUpdateInfoBuilder updateInfoBuilder, INetworkCheckService networkCheckService, IExceptionHandler exceptionHandler) {
		_updateApi = updateApi;
		_baseUrlProvider = baseUrlProvider;
		_updateInfoBuilder = updateInfoBuilder;
		_exceptionHandler = exceptionHandler;
		_networkCheckService = networkCheckService;
	}

	/// <summary>
	/// Получает информацию о доступном обновлении.
	/// </summary>
	/// <param name="email">Email пользователя.</param>
	public async Task<TryResult<UpdateInfo?>> GetUpdateInfoAsync(string email) {
		// Being offline is returned as a failed result without going through the exception
		// handler.
		if (!await _networkCheckService.GetIsConnectedAsync().ConfigureAwait(false)) {
			return new Exception("Network connection error.").ToFailedTryResult<UpdateInfo?>();
		}

		try {
			var result = await _updateApi.GetUpdateInfoAsync(email).ConfigureAwait(false);

			// A null response becomes a failed result, not a successful null.
			if (result == null) {
				return new NullReferenceException(nameof(result)).ToFailedTryResult<UpdateInfo?>();
			}

			var baseUrl = await _baseUrlProvider.GetBaseUrlAsync().ConfigureAwait(false);

			// The UpdateInfo converts to a successful TryResult on return.
			return _updateInfoBuilder.Build(result, baseUrl);
		} catch (Exception exception) {
			// Errors from the API, the base URL and the builder are logged here with notification
			// suppressed. The caller still gets the exception as a failed result.
			_exceptionHandler.HandleException(exception, ExceptionType.Unexpected, true, NotificationMode.Suppress);
			return exception.ToFailedTryResult<UpdateInfo?>();
		}
	}
}
