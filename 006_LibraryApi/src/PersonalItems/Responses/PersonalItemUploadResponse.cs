/*
 * Wraps an upload outcome: a status string, the resulting item and an error message.
 */
namespace Library.Api.PersonalItems.Responses
{
    public class PersonalItemUploadResponse
    {
        public string Status { get; set; }

        public PersonalItemResponse Result { get; set; }

        public string Error { get; set; }
    }
}
