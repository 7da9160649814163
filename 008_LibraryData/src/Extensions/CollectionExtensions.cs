/*
 * Maps collections between three shapes. A DTO or a model item becomes a Collection entity through
 * the same ten copied fields, and an entity becomes a CollectionItem model carrying its items and
 * an activation flag supplied by the caller.
 */
using Library.Domain.Entities;
using Library.Domain.Models;
using System.Collections.Generic;
using Library.Domain.DTO;

// ReSharper disable once CheckNamespace
namespace Library.Data.Extensions
{
    public static class CollectionExtensions
    {
        public static Collection ToEntity(this CollectionDto item)
        {
            return new Collection
            {
                Id = item.Id,
                Name = item.Name,
                IsFixed = item.IsFixed,
                IsShareLocked = item.IsShareLocked,
                IsAddItemLocked = item.IsAddItemLocked,
                IsDeleteItemLocked = item.IsDeleteItemLocked,
                CanBeShared = item.CanBeShared,
                CreatedAt = item.CreatedAt,
                UpdatedAt = item.UpdatedAt,
                OwnerName = item.OwnerName
            };
        }

        /// <summary>
        /// Items and IsCanBeActivated are not carried into the entity, so a model that goes to an
        /// entity and back loses both unless the caller supplies them again to ToModel.
        /// </summary>
        public static Collection ToEntity(this CollectionItem item)
        {
            return new Collection
            {
                Id = item.Id,
                Name = item.Name,
                IsFixed = item.IsFixed,
                IsShareLocked = item.IsShareLocked,
                IsAddItemLocked = item.IsAddItemLocked,
                IsDeleteItemLocked = item.IsDeleteItemLocked,
                CanBeShared = item.CanBeShared,
                CreatedAt = item.CreatedAt,
                UpdatedAt = item.UpdatedAt,
                OwnerName = item.OwnerName
            };
        }

        /// <summary>
        /// The items are copied into a new ObservableCollection at this point. Changes made later
        /// to the passed sequence do not reach the model's list, and a null sequence makes that
        /// constructor throw ArgumentNullException.
        /// </summary>
        public static CollectionItem ToModel(this Collection item, IEnumerable<CollectionModelItem> items, bool isCanBeActivated)
        {
            return new CollectionItem
            {
                Id = item.Id,
                Name = item.Name,
                IsFixed = item.IsFixed,
                IsShareLocked = item.IsShareLocked,
                IsAddItemLocked = item.IsAddItemLocked,
                IsDeleteItemLocked = item.IsDeleteItemLocked,
                CanBeShared = item.CanBeShared,
                CreatedAt = item.CreatedAt,
                UpdatedAt = item.UpdatedAt,
                OwnerName = item.OwnerName,
                Items = new System.Collections.ObjectModel.ObservableCollection<CollectionModelItem>(items),
                IsCanBeActivated = isCanBeActivated
            };
        }
    }
}
