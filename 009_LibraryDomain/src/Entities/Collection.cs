/*
 * Stores a collection's lock flags, timestamps and owner name. It has the same scalar members as
 * CollectionDto but no item arrays.
 */
using System;

namespace Library.Domain.Entities
{
    public class Collection
    {
        #region Properties

        public int Id { get; set; }
        public string Name { get; set; }
        public bool IsFixed { get; set; }
        public bool IsShareLocked { get; set; }
        public bool IsAddItemLocked { get; set; }
        public bool IsDeleteItemLocked { get; set; }
        public bool CanBeShared { get; set; }
        public DateTime CreatedAt { get; set; }
        public DateTime UpdatedAt { get; set; }
        public string OwnerName { get; set; }

        #endregion
    }
}
