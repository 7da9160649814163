/*
 * Holds only an optional balance, which stays null when the response does not set it.
 */
using Library.Api.Abstract;

namespace Library.Api.Users.Responses
{
    public class SelectReplenishResponse
    {
        public decimal? Balance { get; set; }
    }
}
