/*
 * Catalogue summary from GetInfoAsync: number of parts, total items and last update time.
 */
using System;

namespace Library.Api.Items.Responses
{
    public class InfoResponse
    {
        public int PartsCount { get; set; }
        public int TotalCount { get; set; }
        public DateTime LastUpdateAt { get; set; }
    }
}
