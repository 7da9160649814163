/*
 * Holds a model's hash and link together with its domain ItemType value.
 */
namespace Library.Api.PersonalItems.Responses
{
    using Library.Domain.Models;

    public class PersonalItemModelResponse
    {
        public string Hash { get; set; }

        public string Link { get; set; }

        public ItemType ItemType { get; set; }
    }
}
