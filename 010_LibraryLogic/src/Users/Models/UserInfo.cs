using Library.Api.Users.Requests;

namespace Library.Logic.Users.Models;

/// <summary>
/// Это класс, представляющий информацию о пользователе.
/// </summary>
public class UserInfo {
	/// <summary>
	/// Это свойство, представляющее идентификатор пользователя.
	/// </summary>
	public string Id { get; set; }

	/// <summary>
	/// Это свойство, представляющее адрес электронной почты пользователя.
	/// </summary>
	public string? Email { get; set; }

	/// <summary>
	/// Это свойство, представляющее имя пользователя.
	/// </summary>
	public string? Name { get; set; }

	/// <summary>
	/// Это свойство, представляющее токен пользователя.
	/// </summary>
	public string? Token { get; set; }

	/// <summary>
	/// Это свойство, указывающее, зарегистрирован ли пользователь.
	/// </summary>
	public bool? IsRegistered { get; set; }

	/// <summary>
	/// Это свойство, указывающее, подтверждена ли электронная почта пользователя.
	/// </summary>
	public bool? IsEmailConfirmed { get; set; }

	/// <summary>
	/// Это свойство, представляющее идентификатор учетной записи пользователя.
	/// </summary>
	public Guid? AccountId { get; set; }

	/// <summary>
	/// Это свойство, представляющее реферальный код пользователя.
	/// </summary>
	public string? ReferralCode { get; set; }

	/// <summary>
	/// Это свойство, представляющее баланс пользователя.
	/// </summary>
	public decimal Balance { get; set; }

	/// <summary>
	/// Это свойство, представляющее комиссию пользователя.
	/// </summary>
	public decimal? Commission { get; set; }

	/// <summary>
	/// Это свойство, представляющее количество сессий пользователя.
	/// </summary>
	public int UserSessionCount { get; set; }

	/// <summary>
	/// Это свойство, представляющее общее количество сессий аккаунта пользователя.
	/// </summary>
	public int SessionCount { get; set; }

	/// <summary>
	/// Это свойство, представляющее общее количество дропов пользователя.
	/// </summary>
	public int DropCount { get; set; }

	/// <summary>
	/// Это свойство, представляющее общее количество платных транзакций пользователя.
	/// </summary>
	public int PaidTransactionsCount { get; set; }

	/// <summary>
	/// Это свойство, указывающее, есть ли у пользователя роль администратора.
	/// </summary>
	public bool? HasAdminRole { get; set; }

	/// <summary>
	/// Свойство, указывающее, есть ли у пользователя роль ProUser.
	/// </summary>
	public bool? HasProUserRole { get; set; }

	/// <summary>
	/// Свойство, указывающее, есть ли у пользователь группы Марафона.
	/// </summary>
	public bool? HasMarathonGroups { get; set; }

	/// <summary>
	/// Свойство, указывающее, есть ли у пользователь ProAccess группы.
	/// </summary>
	public bool? HasProAccessGroups { get; set; }

	/// <summary>
	/// Это свойство, представляющее занятое пространство пользователя.
	/// </summary>
	public long OccupiedSpace { get; set; }

	/// <summary>
	/// Это свойство, представляющее дополнительное пространство пользователя.
	/// </summary>
	public long AdditionalSpace { get; set; }

	/// <summary>
	/// Это свойство, представляющее язык клиента пользователя.
	/// </summary>
	public string? ClientLanguage { get; set; }

	/// <summary>
	/// Это свойство, представляющее идентификатор реферального пользователя, который пригласил пользователя.
	/// </summary>
	public string? InvitingReferralUserId { get; set; }

	/// <summary>
	/// Это свойство, представляющее примененное дополнительное пространство реферального пользователя.
	/// </summary>
	public long? AppliedReferralAdditionalSpace { get; set; }

	/// <summary>
	/// Это свойство, представляющее примененную скидку реферального пользователя.
	/// </summary>
	public decimal? AppliedReferralUserDiscount { get; set; }

	/// <summary>
	/// Это свойство, представляющее примененную первую ставку реферального пользователя.
	/// </summary>
	public int? AppliedReferralUserFirstTariffTermId { get; set; }

	/// <summary>
	/// Это свойство, представляющее ожидаемое дополнительное пространство реферального пользователя.
	/// </summary>
	public long? ExpectedReferralAdditionalSpace { get; set; }

	/// <summary>
	/// Это свойство, представляющее ожидаемую скидку реферального пользователя.
	/// </summary>
	public decimal? ExpectedReferralUserDiscount { get; set; }

	/// <summary>
	/// Это свойство, представляющее ожидаемую первую ставку реферального пользователя.
	/// </summary>
	public int? ExpectedReferralUserFirstTariffTermId { get; set; }

	/// <summary>
	/// Это свойство, представляющее общую реферальную кэшбэк пользователя.
	/// </summary>
	public decimal? CommonReferralInvitingCashback { get; set; }

	/// <summary>
	/// Это свойство, представляющее общее количество дней реферального кэшбэка пользователя.
	/// </summary>
	public int? CommonReferralInvitingCashbackDays { get; set; }

	/// <summary>
	/// Это свойство, представляющее публичное имя пользователя.
	/// </summary>
	public string? PublicName { get; set; }

	/// <summary>
	/// Это свойство, представляющее публичный адрес пользователя.
	/// </summary>
	public string? PublicAddress { get; set; }

	/// <summary>
	/// Это свойство, представляющее публичный статус пользователя.
	/// </summary>
	public string? PublicStatus { get; set; }

	/// <summary>
	/// Свойство, представляющее URL-адрес аватара пользователя.
	/// </summary>
	public string? IconAvatarUrl { get; set; }

	/// <summary>
	/// Свойство, представляющее URL-адрес аватара пользователя.
	/// </summary>
	public string? SmallAvatarUrl { get; set; }

	/// <summary>
	/// Свойство, представляющее URL-адрес аватара пользователя.
	/// </summary>
	public string? LargeAvatarUrl { get; set; }

	/// <summary>
	/// Это свойство, представляющее URL-адрес обложки пользователя.
	/// </summary>
	public string? CoverUrl { get; set; }

	/// <summary>
	/// Это свойство, представляющее дату и время регистрации пользователя.
	/// </summary>
	public DateTime CreatedAt { get; set; }

	/// <summary>
	/// Это свойство, представляющее названия тестов аккаунта пользователя.
	/// </summary>
	public IReadOnlyCollection<string>? AccountTestListNames { get; set; }

	/// <summary>
	/// Это свойство, представляющее UTM-параметры.
	/// </summary>
	public UtmParameters? Utm { get; set; }

	/// <summary>
	/// Конструктор класса UserInfo.
	/// </summary>
	/// <param name="id">Идентификатор пользователя.</param>
	/// <param name="email">Адрес электронной почты пользователя.</param>
	/// <param name="name">Имя пользователя.</param>
	/// <param name="token">Токен пользователь.</param>
	/// <param name="isRegistered">Указывает, зарегистрирован ли пользователь.</param>
	/// <param name="isEmailConfirmed">Указывает, подтверждена ли электронная почта пользователя.</param>
	/// <param name="accountId">Идентификатор учетной записи пользователя.</param>
	/// <param name="referralCode">Реферальный код пользователя.</param>
	/// <param name="balance">Баланс пользователя.</param>
	/// <param name="commission">Комиссия пользователя.</param>
	/// <param name="userSessionCount">Количество сессий пользователя.</param>
	/// <param name="sessionCount">Общее количество сессий аккаунта пользователя.</param>
	/// <param name="dropCount">Общее количество дропов пользователя.</param>
	/// <param name="paidTransactionsCount">Общее количество платных транзакций пользователя.</param>
	/// <param name="hasAdminRole">Указывает, есть ли у пользователя роль администратора.</param>
	/// <param name="hasProUserRole">Указывает, есть ли у пользователя роль ProUser.</param>
	/// <param name="hasMarathonGroups">Указывает, есть ли у пользователь группы Марафон.</param>
	/// <param name="hasProAccessGroups">Указывает, есть ли у пользователь ProAccess группы.</param>
	/// <param name="occupiedSpace">Занятое пространство пользователя.</param>
	/// <param name="additionalSpace">Дополнительное пространство пользователя.</param>
	/// <param name="clientLanguage">Язык клиента пользователя.</param>
	/// <param name="invitingReferralUserId">Идентификатор реферального пользователя, который пригласил пользователя.</param>
	/// <param name="appliedReferralAdditionalSpace">Примененное дополнительное пространство реферального пользователя.</param>
	/// <param name="appliedReferralUserDiscount">Примененная скидка реферального пользователя.</param>
	/// <param name="appliedReferralUserFirstTariffTermId">Примененная первая ставка реферального пользователя.</param>
	/// <param name="expectedReferralAdditionalSpace">Ожидаемое дополнительное пространство реферального пользователя.</param>
	/// <param name="expectedReferralUserDiscount">Ожидаемая скидка реферального пользователя.</param>
	/// <param name="expectedReferralUserFirstTariffTermId">Ожидаемая первая ставка реферального пользователя.</param>
	/// <param name="commonReferralInvitingCashback">Общая реферальная кэшбэк пользователя.</param>
	/// <param name="commonReferralInvitingCashbackDays">Общее количество дней реферального кэшбэка пользователя.</param>
	/// <param name="publicName">Публичное имя пользователя.</param>
	/// <param name="publicAddress">Публичный адрес пользователя.</param>
	/// <param name="publicStatus">Публичный статус пользователя.</param>
	/// <param name="iconAvatarUrl">URL-адрес аватара пользователя.</param>
	/// <param name="smallAvatarUrl">URL-адрес аватара пользователя.</param>
	/// <param name="largeAvatarUrl">URL-адрес аватара пользователя.</param>
	/// <param name="coverUrl">URL-адрес обложки пользователя.</param>
	/// <param name="createdAt">Дата и время регистрации пользователя.</param>
	/// <param name="accountTestListNames">Название тестов аккаунта пользователя.</param>
	/// <param name="utm">UTM-параметры.</param>
	public UserInfo(
		string id,
		string? email = null,
		string? name = null,
		string? token = null,
		bool? isRegistered = null!,
		bool? isEmailConfirmed = null!,
		Guid? accountId = null,
		string? referralCode = null,
		decimal balance = 0M,
		decimal? commission = null,
		int userSessionCount = 0,
		int sessionCount = 0,
		int dropCount = 0,
		int paidTransactionsCount = 0,
		bool? hasAdminRole = null,
		bool? hasProUserRole = null,
		bool? hasMarathonGroups = null,
		bool? hasProAccessGroups = null,
		long occupiedSpace = 0,
		long additionalSpace = 0,
		string? clientLanguage = null,
		string? invitingReferralUserId = null,
		long? appliedReferralAdditionalSpace = null,
		decimal? appliedReferralUserDiscount = null,
		int? appliedReferralUserFirstTariffTermId = null,
		long? expectedReferralAdditionalSpace = null,
		decimal? expectedReferralUserDiscount = null,
		int? expectedReferralUserFirstTariffTermId = null,
		decimal? commonReferralInvitingCashback = null,
		int? commonReferralInvitingCashbackDays = null,
		string? publicName = null,
		string? publicAddress = null,
		string? publicStatus = null,
		string? iconAvatarUrl = null,
		string? smallAvatarUrl = null,
		string? largeAvatarUrl = null,
		string? coverUrl = null,
		DateTime createdAt = default,
		IReadOnlyCollection<string>? accountTestListNames = null,
		UtmParameters? utm = null) {
		// Only id is required. Every other value defaults to null, zero or default(DateTime), so a
		// UserInfo built from just an id has all its optional flags unknown (null) rather than
		// false.
		Id = id;
		Email = email;
		Name = name;
		Token = token;
		// The null! defaults have no effect on a nullable bool, so IsRegistered and
		// IsEmailConfirmed stay null unless they are passed.
		IsRegistered = isRegistered;
		IsEmailConfirmed = isEmailConfirmed;
		AccountId = accountId;
		ReferralCode = referralCode;
		// Balance, the counts and the space values are not nullable, so absent data reads as 0 and
		// cannot be told apart from a real zero.
		Balance = balance;
		// Unlike Balance, Commission is nullable, so a missing commission is null rather than 0.
		Commission = commission;
		UserSessionCount = userSessionCount;
		SessionCount = sessionCount;
		DropCount = dropCount;
		PaidTransactionsCount = paidTransactionsCount;
		HasAdminRole = hasAdminRole;
		HasProUserRole = hasProUserRole;
		HasMarathonGroups = hasMarathonGroups;
		HasProAccessGroups = hasProAccessGroups;
		OccupiedSpace = occupiedSpace;
		AdditionalSpace = additionalSpace;
		ClientLanguage = clientLanguage;
		InvitingReferralUserId = invitingReferralUserId;
		// Applied and expected referral values are kept in separate fields, and nothing here keeps
		// them consistent with each other.
		AppliedReferralAdditionalSpace = appliedReferralAdditionalSpace;
		AppliedReferralUserDiscount = appliedReferralUserDiscount;
		AppliedReferralUserFirstTariffTermId = appliedReferralUserFirstTariffTermId;
		ExpectedReferralAdditionalSpace = expectedReferralAdditionalSpace;
		ExpectedReferralUserDiscount = expectedReferralUserDiscount;
		ExpectedReferralUserFirstTariffTermId = expectedReferralUserFirstTariffTermId;
		CommonReferralInvitingCashback = commonReferralInvitingCashback;
		CommonReferralInvitingCashbackDays = commonReferralInvitingCashbackDays;
		PublicName = publicName;
		PublicAddress = publicAddress;
		PublicStatus = publicStatus;
		// The three avatar sizes are independent, so any one of them may be null while the others
		// are set.
		IconAvatarUrl = iconAvatarUrl;
		SmallAvatarUrl = smallAvatarUrl;
		LargeAvatarUrl = largeAvatarUrl;
		CoverUrl = coverUrl;
		// When createdAt is not passed, CreatedAt is DateTime.MinValue.
		CreatedAt = createdAt;
		// The list is stored by reference and may be null, which is different from an empty list.
		AccountTestListNames = accountTestListNames;
		Utm = utm;
	}

	/// <summary>
	/// This constructor sets only IsRegistered. Id stays null, the other nullable members stay
	/// null, numeric members stay 0, and CreatedAt is DateTime.MinValue.
	/// </summary>
	public UserInfo(bool isRegistered) => IsRegistered = isRegistered;
}
