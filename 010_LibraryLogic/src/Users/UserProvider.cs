/*
 * Reads the signed-in user from the server with the token kept in registry settings and copies the
 * server record field by field into a UserInfo. Feature usage is read with the same stored token.
 * Both calls go through ApiCallHelper.TryCallAsync, so callers get TryResult values.
 */
using Library.Api.Users;
using Library.Api.Users.Responses;
using Library.Infrastructure;
using Library.Infrastructure.Extensions;
using Library.Logic.Helpers;
using Library.Logic.RegistrySettingsProvider;
using Library.Logic.Users.Models;

namespace Library.Logic.Users;

/// <summary>
/// Это класс, читающий вошедшего пользователя с сервера по токену из настроек.
/// </summary>
/// <seealso cref="IUserProvider" />
public class UserProvider : IUserProvider {
	private readonly IUsersApi _usersApi;
	private readonly IRegistrySettingsProvider _registrySettingsProvider;

	/// <summary>
	/// Конструктор класса UserProvider.
	/// </summary>
	/// <param name="usersApi">API пользователей.</param>
	/// <param name="registrySettingsProvider">Настройки, в которых хранится токен.</param>
	public UserProvider(IUsersApi usersApi, IRegistrySettingsProvider registrySettingsProvider) {
		_usersApi = usersApi;
		_registrySettingsProvider = registrySettingsProvider;
	}

	/// <inheritdoc />
	public async Task<TryResult<UserInfo>> GetUserInfoAsync() {
		// The token is read on every call, so a sign-in or sign-out saved in settings takes effect
		// on the next call without recreating this provider.
		var token = _registrySettingsProvider.Token;
		// A null, empty or whitespace-only token counts as signed out, and the server is not
		// contacted.
		if (token.IsNullOrWhiteSpace()) {
			return new InvalidOperationException("The user is not signed in").ToFailedTryResult<UserInfo>();
		}

		var getUserResult = await ApiCallHelper.TryCallAsync(() => _usersApi.GetUserAsync(token)).ConfigureAwait(false);
		// When the server record has no token, the token that was sent is kept, so UserInfo.Token
		// stays usable for later calls.
		return getUserResult.ChangePayload(user => new UserInfo(
			user.Id, user.Email, user.Name, user.Token ?? token, user.IsRegistered, user.IsEmailConfirmed,
			user.AccountId, user.ReferralCode, user.Balance, user.Commission, user.UserSessionCount,
			user.SessionCount, user.DropCount, user.PaidTransactionsCount, user.HasAdminRole,
			user.HasProUserRole, user.HasMarathonGroups, user.HasProAccessGroups, user.OccupiedSpace,
			user.AdditionalSpace, user.ClientLanguage, user.InvitingReferralUserId,
			user.AppliedReferralAdditionalSpace, user.AppliedReferralUserDiscount,
			user.AppliedReferralUserFirstTariffTermId, user.ExpectedReferralAdditionalSpace,
			user.ExpectedReferralUserDiscount, user.ExpectedReferralUserFirstTariffTermId,
			user.CommonReferralInvitingCashback, user.CommonReferralInvitingCashbackDays, user.PublicName,
			user.PublicAddress, user.PublicStatus, user.IconAvatarUrl, user.SmallAvatarUrl,
			user.LargeAvatarUrl, user.CoverUrl, user.CreatedAt, user.AccountTestListNames, user.Utm));
	}

	/// <inheritdoc />
	public Task<TryResult<FeatureUsesResponse>> GetFeatureUsesAsync() {
		// The stored token is passed as read, without the whitespace check that GetUserInfoAsync
		// makes.
		return ApiCallHelper.TryCallAsync(() => _usersApi.GetFeatureUsesAsync(_registrySettingsProvider.Token));
	}
}
