/*
 * Ties an item id and creation time to a CollectionDto, which can close a cycle with
 * CollectionDto.Items.
 */
using System;

namespace Library.Domain.DTO
{
    public class CollectionItemDto
    {
        #region Properties

        public string Id { get; set; }
        public DateTime CreatedAt { get; set; }
        public CollectionDto Collection { get; set; }

        #endregion
    }
}
