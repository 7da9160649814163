/*
 * Holds a news query. The paging, index, destination and type filters are nullable so a caller can
 * leave them out. It also carries a UTM source, list names and feature-use records.
 */
using Library.Domain.DTO;
using System.Collections.Generic;

namespace Library.Api.News.Requests
{
    public class NewsRequest
    {
        public int? Page { get; set; }

        public int? PageSize { get; set; }

        public int? LastIndex { get; set; }

        public NewsDestinationType? Destination { get; set; }

        public NewsType? NewsType { get; set; }

        public string UtmSource { get; set; }

        public ICollection<ListRequest> Lists { get; set; }

        public ICollection<FeatureUsedRequest> FeatureUses { get; set; }
    }
}
