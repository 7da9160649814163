/*
 * Signs a vote: Like is 1, Dislike is -1, and Empty is 0, so Empty is the default.
 */
namespace Library.Domain.Enums
{
    public enum ItemVoteDirection
    {
        Like = 1,
        Empty = 0,
        Dislike = -1
    }
}
