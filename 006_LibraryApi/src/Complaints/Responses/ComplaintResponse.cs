/*
 * A stored complaint as the server returns it: its id, the item, the user and what was sent.
 */
namespace Library.Api.Complaints.Responses
{
    public class ComplaintResponse
    {
        public int Id { get; set; }
        public string ItemId { get; set; }
        public string UserId { get; set; }
        public int Type { get; set; }
        public string Description { get; set; }
    }
}
