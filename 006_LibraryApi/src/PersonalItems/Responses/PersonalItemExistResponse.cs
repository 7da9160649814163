/*
 * Pairs an item id with a flag saying whether that item exists.
 */
namespace Library.Api.PersonalItems.Responses
{
    public class PersonalItemExistResponse
    {
        public string Id { get; set; }

        public bool IsItemExist { get; set; }
    }
}
