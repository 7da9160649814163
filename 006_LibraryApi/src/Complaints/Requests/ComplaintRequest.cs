/*
 * Body of a new complaint: a numeric type code and free text, both given to the constructor.
 */
namespace Library.Api.Complaints.Requests
{
    public class ComplaintRequest
    {
        public int Type { get; set; }
        public string Description { get; set; }

        public ComplaintRequest(int type, string description)
        {
            Type = type;
            Description = description;
        }
    }
}
