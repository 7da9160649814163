/*
 * Reports the result of a promo code activation as a set of flags, one for each outcome.
 */
using Library.Api.Abstract;

namespace Library.Api.Users.Responses
{
    public class ActivatePromoCodeResponse
    {
        public bool IsAlreadyUsed { get; set; }

        public bool SubscriptionFailed { get; set; }

        public bool GroupsUpdated { get; set; }

        public bool DiscountUpdated { get; set; }

        public bool SubscriptionUpdated { get; set; }
    }
}
