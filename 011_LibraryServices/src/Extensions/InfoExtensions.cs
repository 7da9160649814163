/*
 * Copies an items info response into an info DTO, carrying over the parts count, the total count
 * and the last update time unchanged.
 */
using Library.Api.Items.Responses;
using Library.Domain.DTO;

namespace Library.Services.Extensions
{
    public static class InfoExtensions
    {
        public static InfoDto ToDto(this InfoResponse info)
        {
            return new InfoDto
            {
                PartsCount = info.PartsCount,
                TotalCount = info.TotalCount,
                LastUpdateAt = info.LastUpdateAt
            };
        }
    }
}
