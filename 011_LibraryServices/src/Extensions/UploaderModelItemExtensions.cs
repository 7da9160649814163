/*
 * Turns an uploader model item into the upload request for the items API or the personal-items
 * API. The archive's link, size and hash are not read from the item: the caller passes them in
 * with the client version. Nullable domain enums are cast to nullable ints, so an unset enum stays
 * null and is not sent as zero. The list of texture files is split into parallel arrays.
 */
using System.Linq;
using Library.Api.Items.Requests;
using Library.Api.PersonalItems.Requests;
using Library.Domain.Models;

namespace Library.Services.Extensions
{
    /// <summary>
    /// Builds the upload form of an item; domain enums become their numbers and the uploaded
    /// archive is named by its link, size and hash.
    /// </summary>
    public static class UploaderModelItemExtensions
    {
        /// <summary>
        /// The three file values and clientVersion come only from the arguments, so the same item
        /// can be sent again with a different archive. Every other field is copied from the item or
        /// from its CustomProps.
        /// </summary>
        public static ItemUploadRequest ToRequest(this UploaderModelItem item, string fileLink, long? fileSize, string fileHash, string clientVersion)
        {
            // CustomProps may be null. Every field read through it uses ?. and so becomes null
            // together with it, including all four texture-file arrays.
            var customProps = item.CustomProps;

            // The four TextureFile arrays are parallel: index i in each one describes the same
            // file, in the order of TextureFiles. For example, files {Sort 1, "a"} and {Sort 2,
            // "b"} give TextureFileSorts [1, 2] and TextureFileNames ["a", "b"]. If TextureFiles
            // is null, all four arrays are null rather than empty.
            return new ItemUploadRequest
            {
                Name = item.Name,
                EnglishName = item.EnglishName,
                Url = item.Url,
                Price = item.Price,
                VendorId = item.VendorId,
                ItemType = (int?)item.Type,
                ItemForm = (int?)item.ItemForm,
                ItemRender = (int?)item.ItemRender,
                ItemMapping = (int?)item.ItemMapping,
                ItemMaterials = item.ItemMaterials?.Select(m => (int)m).ToArray(),
                CategoryId = item.CategoryId,
                Description = item.Description,
                ActiveStatus = (int?)item.ActiveStatus,
                AccessStatus = (int?)item.AccessStatus,
                Author = item.Author,
                IsEmptyAuthor = item.IsEmptyAuthor,
                IsAutoGenerateTags = item.IsAutoGenerateTags,
                FileLink = fileLink,
                FileSize = fileSize,
                FileHash = fileHash,
                UserGroupId = item.UserGroupId,
                Grade = item.Grade,
                TrianglesNumber = item.TrianglesNumber,
                RetailArticle = item.RetailArticle,
                RemoveFromGroups = item.RemoveFromGroups,
                Dimensions = item.Dimensions,
                Tags = item.Tags,
                IsImagesInProcessing = customProps?.IsImagesInProcessing,
                DraftCreatedByUserId = customProps?.DraftCreatedByUserId,
                SuggestedVendorName = customProps?.SuggestedVendorName,
                SuggestedVendorUrl = customProps?.SuggestedVendorUrl,
                SuggestedCategoryName = customProps?.SuggestedCategoryName,
                RejectedDescription = customProps?.RejectedDescription,
                MaxVersion = customProps?.MaxVersion,
                TextureImageDepth = customProps?.TextureImageDepth,
                TextureImageWidth = customProps?.TextureImageWidth,
                TextureImageHeight = customProps?.TextureImageHeight,
                TextureType = (int?)customProps?.TextureType,
                TextureFileSorts = customProps?.TextureFiles?.Select(f => f.Sort).ToArray(),
                TextureFileNames = customProps?.TextureFiles?.Select(f => f.FileName).ToArray(),
                TextureFileImageDepths = customProps?.TextureFiles?.Select(f => f.ImageDepth).ToArray(),
                TextureFileTypes = customProps?.TextureFiles?.Select(f => (int?)f.TextureType).ToArray(),
                IsMultiUpload = item.IsMultiUpload,
                ClientVersion = clientVersion
            };
        }

        /// <summary>
        /// The personal request carries a subset of the catalogue request. It has no vendor, price,
        /// URL, statuses, author, tags, grade, user group, suggestions or draft data, and none of
        /// those are read from the item here.
        /// </summary>
        public static PersonalItemUploadRequest ToRequest(this PersonalUploaderModelItem item, string fileLink, long? fileSize, string fileHash, string clientVersion)
        {
            // A null CustomProps makes the max version and all texture fields null, the same as in
            // the catalogue request.
            var customProps = item.CustomProps;

            // Material enums are converted one by one to their numbers. A null material list stays
            // null, but an empty list becomes an empty array.
            return new PersonalItemUploadRequest
            {
                Name = item.Name,
                ItemType = (int?)item.Type,
                ItemForm = (int?)item.ItemForm,
                ItemRender = (int?)item.ItemRender,
                ItemMapping = (int?)item.ItemMapping,
                ItemMaterials = item.ItemMaterials?.Select(m => (int)m).ToArray(),
                CategoryId = item.CategoryId,
                Description = item.Description,
                FileLink = fileLink,
                FileSize = fileSize,
                FileHash = fileHash,
                TrianglesNumber = item.TrianglesNumber,
                Dimensions = item.Dimensions,
                MaxVersion = customProps?.MaxVersion,
                TextureImageDepth = customProps?.TextureImageDepth,
                TextureImageWidth = customProps?.TextureImageWidth,
                TextureImageHeight = customProps?.TextureImageHeight,
                TextureType = (int?)customProps?.TextureType,
                TextureFileSorts = customProps?.TextureFiles?.Select(f => f.Sort).ToArray(),
                TextureFileNames = customProps?.TextureFiles?.Select(f => f.FileName).ToArray(),
                TextureFileImageDepths = customProps?.TextureFiles?.Select(f => f.ImageDepth).ToArray(),
                TextureFileTypes = customProps?.TextureFiles?.Select(f => (int?)f.TextureType).ToArray(),
                ClientVersion = clientVersion
            };
        }
    }
}
