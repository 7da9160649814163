/*
 * Picks one of two image sizes, and Large is 0, so it is the default.
 */
namespace Library.Domain.Enums
{
    public enum ImageSize
    {
        Large = 0,
        Small = 1
    }
}
