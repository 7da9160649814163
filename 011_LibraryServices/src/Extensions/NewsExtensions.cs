using System.Linq;
using Library.Api.News.Responses;
using Library.Domain.DTO;
using Library.Infrastructure.Extensions;

namespace Library.Services.Extensions
{
    public static class NewsExtensions
    {
        /// <summary>
        /// Type and Destination fall back to their zero values when unrecognized. Buttons and
        /// Utms are projected without a null guard, so a response missing either list throws here.
        /// </summary>
        public static NewsDto ToDto(this NewsResponse response)
        {
            return new NewsDto
            {
                Id = response.Id,
                Index = response.Index,
                Type = response.Type.ToEnum(default(NewsType)),
                Image = response.Image,
                Description = response.Description,
                EnglishDescription = response.EnglishDescription,
                IsCritical = response.IsCritical,
                IsMaintenance = response.IsMaintenance,
                Destination = response.Destination.ToEnum(default(NewsDestinationType)),
                Delay = response.Delay,
                IsShowOnExit = response.IsShowOnExit,
                Buttons = response.Buttons.Select(button => new NewsButtonDto
                {
                    Text = button.Text,
                    Uri = button.Uri
                }).ToArray(),
                Utms = response.Utms.Select(utm => new NewsUtmDto
                {
                    Source = utm.Source
                }).ToArray()
            };
        }
    }
}
