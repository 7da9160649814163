/*
 * Five outcomes of a limit check; Error is first, so it is the enum's default value.
 */
namespace Library.Logic.LimitHelpers
{
    public enum LimitState
    {
        Error,
        Available,
        NotLimited,
        HalfLimit,
        LimitReached
    }
}
