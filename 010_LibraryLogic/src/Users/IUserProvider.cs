using Library.Api.Users.Responses;
using Library.Infrastructure;
using Library.Logic.Users.Models;

namespace Library.Logic.Users;

/// <summary>
/// Это интерфейс, предоставляющий вошедшего пользователя, прочитанного с сервера по сохранённому токену.
/// </summary>
public interface IUserProvider {
	/// <summary>
	/// Возвращает информацию о пользователе; без сохранённого токена (никто не вошёл) возвращает ошибку.
	/// </summary>
	Task<TryResult<UserInfo>> GetUserInfoAsync();

	/// <summary>
	/// Возвращает использования функций пользователем.
	/// </summary>
	Task<TryResult<FeatureUsesResponse>> GetFeatureUsesAsync();
}
