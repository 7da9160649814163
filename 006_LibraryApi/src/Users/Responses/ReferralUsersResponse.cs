/*
 * Holds an array of referral user entries, each an id with a paid flag.
 */
using Library.Api.Abstract;

namespace Library.Api.Users.Responses
{
    public class ReferralUsersResponse
    {
        public ReferralUsersUserResponse[] Users { get; set; }
    }
}
