/*
 * Describes one referral user: a string id and a flag telling whether they paid.
 */
using Library.Api.Abstract;

namespace Library.Api.Users.Responses
{
    public class ReferralUsersUserResponse
    {
        public string Id { get; set; }

        public bool IsPaid { get; set; }
    }
}
