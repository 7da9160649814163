/*
 * Holds an image's id, a sort value, and small and large extensions.
 */
namespace Library.Api.PersonalItems.Responses
{
    public class PersonalImageResponse
    {
        public int Id { get; set; }

        public int Sort { get; set; }

        public string SmallExt { get; set; }

        public string LargeExt { get; set; }
    }
}
