/*
 * Answer of IsItemExistAsync: the existence flag and an Id.
 */
namespace Library.Api.Items.Responses
{
    public class ItemExistResponse
    {
        public string Id { get; set; }
        public bool IsItemExist { get; set; }
    }
}
