/*
 * Carries a collection's lock flags, timestamps, owner name and two item arrays for transfer, with
 * no logic of its own.
 */
using System;

namespace Library.Domain.DTO
{
    public class CollectionDto 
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
        /// <summary>
        /// Each CollectionItemDto can point back to a CollectionDto through its Collection
        /// property, so filling both sides makes a reference cycle.
        /// </summary>
        public CollectionItemDto[] Items { get; set; }
        public CollectionItemDto[] PersonalItems { get; set; }

        #endregion
    }
}
