/*
 * Deserialized catalogue item returned by the item lookups, listings and upload calls of
 * IItemsApi, with its images and extra properties nested inside.
 */
using System;

namespace Library.Api.Items.Responses
{
    /// <summary>
    /// A catalogue item as the server sends it; enums come as numbers.
    /// </summary>
    public class ItemResponse
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string EnglishName { get; set; }
        public string Url { get; set; }
        public int VendorId { get; set; }
        /// <summary>
        /// These int codes have the same types as the nullable ints ItemUploadRequest sends;
        /// ItemModelResponse uses the domain ItemType instead.
        /// </summary>
        public int ItemType { get; set; }
        public int ItemForm { get; set; }
        public int ItemRender { get; set; }
        public int ItemMapping { get; set; }
        public int[] ItemMaterials { get; set; }
        public int CategoryId { get; set; }
        public string Description { get; set; }
        public int ActiveStatus { get; set; }
        public int AccessStatus { get; set; }
        public bool IsOwned { get; set; }
        public DateTime CreatedAt { get; set; }
        public string CreatedBy { get; set; }
        public int Version { get; set; }
        public string Hash { get; set; }
        public decimal Price { get; set; }
        public long Size { get; set; }
        public float[] Dimensions { get; set; }
        public int Grade { get; set; }
        public int TrianglesNumber { get; set; }
        public string RetailArticle { get; set; }
        public bool IsAllowPurchaseBySubscription { get; set; }
        public int Touches { get; set; }
        /// <summary>
        /// Each ImageResponse carries its own Sort value alongside its id.
        /// </summary>
        public ImageResponse[] Images { get; set; }
        /// <summary>
        /// CustomProps holds the fields ItemUploadRequest sends flat, plus the three External
        /// fields that only appear in responses.
        /// </summary>
        public ItemCustomPropsResponse CustomProps { get; set; }
    }
}
