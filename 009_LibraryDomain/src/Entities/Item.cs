/*
 * Stores an item in flat form: enum values are plain ints, and list-like or nested values are
 * strings. ItemDto holds the typed form, so moving between the two means casting the ints to
 * ItemType, ItemForm and the others, and reading the strings back into arrays or objects.
 */
using System;

namespace Library.Domain.Entities
{
    public class Item
    {
        #region Properties

        public string Id { get; set; }
        public string Name { get; set; }
        public string EnglishName { get; set; }
        /// <summary>
        /// IsPersonal has no counterpart in ItemDto.
        /// </summary>
        public bool IsPersonal { get; set; }
        public string Url { get; set; }
        public int VendorId { get; set; }
        public int ItemType { get; set; }
        public int ItemForm { get; set; }
        public int ItemRender { get; set; }
        public int ItemMapping { get; set; }
        public string ItemMaterials { get; set; }
        public int CategoryId { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// ActiveStatus and AccessStatus are ints, where 0 reads as Active in ItemActiveStatus and
        /// as Free in ItemAccessStatus.
        /// </summary>
        public int ActiveStatus { get; set; }
        public int AccessStatus { get; set; }
        public bool IsOwned { get; set; }
        public bool CanBeShared { get; set; }
        public DateTime CreatedAt { get; set; }
        public string CreatedBy { get; set; }
        public int Version { get; set; }
        public string Hash { get; set; }
        public decimal Price { get; set; }
        public long Size { get; set; }
        /// <summary>
        /// Dimensions holds as text what ItemDto keeps as a float array.
        /// </summary>
        public string Dimensions { get; set; }
        public int Grade { get; set; }
        public int TrianglesNumber { get; set; }
        public string RetailArticle { get; set; }
        public bool IsAllowPurchaseBySubscription { get; set; }
        /// <summary>
        /// State has no member in ItemDto to copy to.
        /// </summary>
        public int State { get; set; }
        public int Touches { get; set; }
        public string AdditionalImages { get; set; }
        public string CustomProps { get; set; }

        #endregion
    }
}
