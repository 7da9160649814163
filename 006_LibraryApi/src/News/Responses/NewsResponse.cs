/*
 * Describes one news item sent to the client: display text and image, critical, maintenance and
 * exit flags, a delay, and collections of buttons and UTM sources.
 */
using System.Collections.Generic;

namespace Library.Api.News.Responses
{
    public class NewsResponse
    {
        public int Id { get; set; }

        public int Index { get; set; }

        /// <summary>
        /// Sent as an integer, unlike the enum-typed NewsType and Destination in NewsRequest.
        /// </summary>
        public int Type { get; set; }

        public string Image { get; set; }

        public string Description { get; set; }

        public string EnglishDescription { get; set; }

        public bool IsCritical { get; set; }

        public bool IsMaintenance { get; set; }

        public int Destination { get; set; }

        public int Delay { get; set; }

        public bool IsShowOnExit { get; set; }

        public ICollection<NewsButtonResponse> Buttons { get; set; }

        public ICollection<NewsUtmResponse> Utms { get; set; }
    }
}
