/*
 * Returns a personal item's full description: classification codes, authorship, version, file hash
 * and size, geometry, grade, images and custom properties.
 */
namespace Library.Api.PersonalItems.Responses
{
    using System;

    public class PersonalItemResponse
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public int VendorId { get; set; }

        /// <summary>
        /// Unlike the upload request, these codes are plain ints, so a value never set reads as
        /// zero.
        /// </summary>
        public int ItemType { get; set; }

        public int ItemForm { get; set; }

        public int ItemRender { get; set; }

        public int ItemMapping { get; set; }

        public int[] ItemMaterials { get; set; }

        public int CategoryId { get; set; }

        public string Description { get; set; }

        public bool CanBeShared { get; set; }

        public DateTime CreatedAt { get; set; }

        public string CreatedBy { get; set; }

        public int Version { get; set; }

        public string Hash { get; set; }

        public long Size { get; set; }

        public float[] Dimensions { get; set; }

        public int Grade { get; set; }

        public int TrianglesNumber { get; set; }

        /// <summary>
        /// Images and CustomProps nest the other response types of this namespace.
        /// </summary>
        public PersonalImageResponse[] Images { get; set; }

        public PersonalItemCustomPropsResponse CustomProps { get; set; }
    }
}
