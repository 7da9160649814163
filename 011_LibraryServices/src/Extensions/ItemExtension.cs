/*
 * Converts an item API response into the domain ItemDto that services work with. Scalar fields are
 * copied, string enum fields are parsed with per-field fallbacks, materials are filtered and
 * sorted, and images are mapped through their own ToDto. Nested custom properties are then copied
 * onto a freshly created ItemCustomPropsDto, so the result has a CustomProps object even when the
 * response carries none.
 */
using System;
using System.Linq;
using Library.Api.Items.Responses;
using Library.Domain.DTO;
using Library.Domain.Models;
using Library.Infrastructure.Extensions;

namespace Library.Services.Extensions
{
    public static class ItemExtension
    {
        /// <summary>
        /// Unknown enum strings fall back per field: type to Model, mapping to Classic, status to
        /// Draft, access to Pro, form and render to their default values.
        /// </summary>
        public static ItemDto ToDto(this ItemResponse item)
        {
            // Dimensions becomes an empty array when null. Materials get no fallback: strings
            // failing IsEnumDefined<ItemMaterial> are dropped, the rest are sorted by enum value,
            // and duplicates are kept, so two valid entries plus one unknown string yield two
            // entries.
            var dto = new ItemDto
            {
                Id = item.Id,
                Name = item.Name,
                EnglishName = item.EnglishName,
                Url = item.Url.EmptyIfNull(),
                VendorId = item.VendorId,
                ItemType = item.ItemType.ToEnum(ItemType.Model),
                ItemForm = item.ItemForm.ToEnum(default(ItemForm)),
                ItemRender = item.ItemRender.ToEnum(default(ItemRender)),
                ItemMapping = item.ItemMapping.ToEnum(ItemMapping.Classic),
                ItemMaterials = item.ItemMaterials.EmptyIfNull()
                    .Where(material => material.IsEnumDefined<ItemMaterial>())
                    .Select(material => material.ToEnum<ItemMaterial>())
                    .OrderBy(material => material)
                    .ToArray(),
                CategoryId = item.CategoryId,
                Description = item.Description.EmptyIfNull(),
                ActiveStatus = item.ActiveStatus.ToEnum(ItemActiveStatus.Draft),
                AccessStatus = item.AccessStatus.ToEnum(ItemAccessStatus.Pro),
                IsOwned = item.IsOwned,
                CreatedAt = item.CreatedAt,
                CreatedBy = item.CreatedBy,
                Version = item.Version,
                Hash = item.Hash,
                Price = item.Price,
                Size = item.Size,
                Dimensions = item.Dimensions ?? Array.Empty<float>(),
                Grade = item.Grade,
                TrianglesNumber = item.TrianglesNumber,
                RetailArticle = item.RetailArticle.EmptyIfNull(),
                IsAllowPurchaseBySubscription = item.IsAllowPurchaseBySubscription,
                Touches = item.Touches,
                AdditionalImages = item.Images
                    .EmptyIfNull()
                    .Select(i => i.ToDto())
                    .ToArray()
            };

            // CustomProps is created unconditionally, and every field below reads through ?. so a
            // response without custom props leaves each field null instead of throwing.
            dto.CustomProps = new ItemCustomPropsDto();
            dto.CustomProps.IsImagesInProcessing = item.CustomProps?.IsImagesInProcessing;
            dto.CustomProps.DraftCreatedByUserId = item.CustomProps?.DraftCreatedByUserId;
            dto.CustomProps.ExternalItemId = item.CustomProps?.ExternalItemId;
            dto.CustomProps.ExternalItemLink = item.CustomProps?.ExternalItemLink;
            dto.CustomProps.ExternalAuthorLink = item.CustomProps?.ExternalAuthorLink;
            dto.CustomProps.SuggestedVendorName = item.CustomProps?.SuggestedVendorName;
            dto.CustomProps.SuggestedVendorUrl = item.CustomProps?.SuggestedVendorUrl;
            dto.CustomProps.SuggestedCategoryName = item.CustomProps?.SuggestedCategoryName;
            dto.CustomProps.RejectedDescription = item.CustomProps?.RejectedDescription;
            dto.CustomProps.MaxVersion = item.CustomProps?.MaxVersion;
            dto.CustomProps.TextureImageDepth = item.CustomProps?.TextureImageDepth;
            dto.CustomProps.TextureImageWidth = item.CustomProps?.TextureImageWidth;
            dto.CustomProps.TextureImageHeight = item.CustomProps?.TextureImageHeight;
            // The null-conditional chain keeps TextureType null when either CustomProps or its
            // TextureType is missing, rather than substituting the default texture type.
            dto.CustomProps.TextureType = item.CustomProps?.TextureType?.ToEnum(default(ItemTextureType));
            // A missing TextureFiles list stays null rather than becoming empty. Null entries are
            // not skipped: each maps to a DTO whose fields are all null, so a list of [null, file]
            // yields two DTOs.
            dto.CustomProps.TextureFiles = item.CustomProps?.TextureFiles?.Select(file => new ItemCustomPropsTextureFileDto
            {
                Sort = file?.Sort,
                FileName = file?.FileName,
                ImageDepth = file?.ImageDepth,
                TextureType = file?.TextureType?.ToEnum(default(ItemTextureType))
            }).ToArray();

            return dto;
        }
    }
}
