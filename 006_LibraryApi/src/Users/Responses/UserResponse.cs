/*
 * The full account record that sign-in and the current-user call return. Besides identity and
 * token, it carries role and group flags, storage figures, referral terms, public profile fields
 * and campaign tags.
 */
using System;
using System.Collections.Generic;
using Library.Api.Users.Requests;

namespace Library.Api.Users.Responses
{
    /// <summary>
    /// The signed-in user; Token is the bearer token for the other calls.
    /// </summary>
    public class UserResponse
    {
        public string Id { get; set; }
        public string Email { get; set; }
        public string Name { get; set; }
        public string Token { get; set; }
        /// <summary>
        /// These flags are nullable, so a value the answer leaves out can be told apart from false.
        /// </summary>
        public bool? IsRegistered { get; set; }
        public bool? IsEmailConfirmed { get; set; }
        public Guid? AccountId { get; set; }
        public string ReferralCode { get; set; }
        public decimal Balance { get; set; }
        public decimal? Commission { get; set; }
        public int UserSessionCount { get; set; }
        public int SessionCount { get; set; }
        public int DropCount { get; set; }
        public int PaidTransactionsCount { get; set; }
        public bool? HasAdminRole { get; set; }
        public bool? HasProUserRole { get; set; }
        public bool? HasMarathonGroups { get; set; }
        public bool? HasProAccessGroups { get; set; }
        /// <summary>
        /// Space figures are 64-bit counts, unlike the 32-bit session and transaction counters
        /// above.
        /// </summary>
        public long OccupiedSpace { get; set; }
        public long AdditionalSpace { get; set; }
        public string ClientLanguage { get; set; }
        public string InvitingReferralUserId { get; set; }
        public long? AppliedReferralAdditionalSpace { get; set; }
        public decimal? AppliedReferralUserDiscount { get; set; }
        public int? AppliedReferralUserFirstTariffTermId { get; set; }
        public long? ExpectedReferralAdditionalSpace { get; set; }
        public decimal? ExpectedReferralUserDiscount { get; set; }
        public int? ExpectedReferralUserFirstTariffTermId { get; set; }
        public decimal? CommonReferralInvitingCashback { get; set; }
        public int? CommonReferralInvitingCashbackDays { get; set; }
        /// <summary>
        /// These public profile fields match those of UserPublicPropertiesResponse, so the
        /// signed-in user's own profile needs no extra call.
        /// </summary>
        public string PublicName { get; set; }
        public string PublicAddress { get; set; }
        public string PublicStatus { get; set; }
        public string IconAvatarUrl { get; set; }
        public string SmallAvatarUrl { get; set; }
        public string LargeAvatarUrl { get; set; }
        public string CoverUrl { get; set; }
        public DateTime CreatedAt { get; set; }
        public IReadOnlyCollection<string> AccountTestListNames { get; set; }
        /// <summary>
        /// Uses the same type as LoginRequest.Utm, which is why the Requests namespace is imported
        /// into a response file.
        /// </summary>
        public UtmParameters Utm { get; set; }
    }
}
