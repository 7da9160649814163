/*
 * Copies an item image response into an image DTO, carrying its Id, Sort, SmallExt and LargeExt
 * values over unchanged.
 */
using Library.Api.Items.Responses;
using Library.Domain.DTO;

namespace Library.Services.Extensions
{
    public static class ImageExtensions
    {
        public static ImageDto ToDto(this ImageResponse image)
        {
            return new ImageDto
            {
                Id = image.Id,
                Sort = image.Sort,
                SmallExt = image.SmallExt,
                LargeExt = image.LargeExt
            };
        }
    }
}
