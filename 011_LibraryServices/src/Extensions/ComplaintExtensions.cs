/*
 * Copies a complaint response from the API into a complaint DTO, field by field: its id, the item
 * and user ids it refers to, its type and its description.
 */
using Library.Api.Complaints.Responses;
using Library.Domain.DTO;

namespace Library.Services.Extensions
{
    public static class ComplaintExtensions
    {
        public static ComplaintDto ToDto(this ComplaintResponse complaint)
        {
            return new ComplaintDto
            {
                Id = complaint.Id,
                ItemId = complaint.ItemId,
                UserId = complaint.UserId,
                Type = complaint.Type,
                Description = complaint.Description
            };
        }
    }
}
