/*
 * One user group as the groups call returns it: id, name and active flag.
 */
namespace Library.Api.UserGroups.Responses
{
	public class UserGroupResponse
	{
		public int Id { get; set; }
		public string Name { get; set; }
		public bool IsActive { get; set; }
	}
}
