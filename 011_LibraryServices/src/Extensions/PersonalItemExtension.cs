/*
 * Converts personal item API responses into PersonalItemDto and can turn such a DTO into an
 * ItemDto. ToDto parses string enums with fallbacks, drops unknown materials, maps images and
 * always creates CustomProps with null-guarded fields. ConvertToItemDto then fills the item fields
 * a personal item lacks with fixed values, and reads CustomProps and AdditionalImages directly,
 * relying on them being set as ToDto sets them.
 */
using System;
using System.Linq;
using Library.Api.PersonalItems.Responses;
using Library.Domain.DTO;
using Library.Domain.Models;
using Library.Infrastructure.Extensions;

namespace Library.Services.Extensions
{
    public static class PersonalItemExtension
    {
        public static PersonalItemDto ToDto(this PersonalItemResponse item)
        {
            // ToEnum receives Model and Classic as fallbacks for type and mapping, and default
            // values for form and render. Materials failing IsEnumDefined are dropped and the rest
            // sorted by enum value with duplicates kept.
            var dto = new PersonalItemDto
            {
                Id = item.Id,
                Name = item.Name,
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
                CanBeShared = item.CanBeShared,
                CreatedAt = item.CreatedAt,
                CreatedBy = item.CreatedBy,
                Version = item.Version,
                Hash = item.Hash,
                Size = item.Size,
                Dimensions = item.Dimensions ?? Array.Empty<float>(),
                Grade = item.Grade,
                TrianglesNumber = item.TrianglesNumber,
                AdditionalImages = item.Images
                    .EmptyIfNull()
                    .Select(i => i.ToDto())
                    .ToArray()
            };

            // Created even when the response has no CustomProps, so ConvertToItemDto can read it
            // without a null check; each field below reads through ?. and stays null when absent.
            dto.CustomProps = new PersonalItemCustomPropsDto();

            dto.CustomProps.MaxVersion = item.CustomProps?.MaxVersion;
            dto.CustomProps.TextureImageDepth = item.CustomProps?.TextureImageDepth;
            dto.CustomProps.TextureImageWidth = item.CustomProps?.TextureImageWidth;
            dto.CustomProps.TextureImageHeight = item.CustomProps?.TextureImageHeight;
            dto.CustomProps.TextureType = item.CustomProps?.TextureType?.ToEnum(default(ItemTextureType));
            // A null TextureFiles list stays null; a null entry inside it still produces a DTO
            // with every field null.
            dto.CustomProps.TextureFiles = item.CustomProps?.TextureFiles?.Select(file => new PersonalItemCustomPropsTextureFileDto
            {
                Sort = file?.Sort,
                FileName = file?.FileName,
                ImageDepth = file?.ImageDepth,
                TextureType = file?.TextureType?.ToEnum(default(ItemTextureType))
            }).ToArray();

            return dto;
        }

        /// <summary>
        /// Builds an ItemDto from a personal item. Fields with no personal counterpart get fixed
        /// values: EnglishName repeats Name, Url is null, status Draft, access Pro, IsOwned true,
        /// price zero, empty retail article and zero touches. The ItemMaterials and Dimensions
        /// arrays are assigned by reference, so both DTOs share them.
        /// </summary>
        public static ItemDto ConvertToItemDto(this PersonalItemDto item)
        {
            // Images are rebuilt as new ImageDto objects carrying only Id, Sort, SmallExt and
            // LargeExt; CustomProps copies texture data only, leaving the item-only custom fields
            // such as the external links unset.
            var dto = new ItemDto
            {
                Id = item.Id,
                Name = item.Name,
                EnglishName = item.Name,
                Url = null,
                VendorId = item.VendorId,
                ItemType = item.ItemType,
                ItemForm = item.ItemForm,
                ItemRender = item.ItemRender,
                ItemMapping = item.ItemMapping,
                ItemMaterials = item.ItemMaterials,
                CategoryId = item.CategoryId,
                Description = item.Description,
                ActiveStatus = ItemActiveStatus.Draft,
                AccessStatus = ItemAccessStatus.Pro,
                IsOwned = true,
                CanBeShared = item.CanBeShared,
                CreatedAt = item.CreatedAt,
                CreatedBy = item.CreatedBy,
                Version = item.Version,
                Hash = item.Hash,
                Price = decimal.Zero,
                Size = item.Size,
                Dimensions = item.Dimensions,
                Grade = item.Grade,
                RetailArticle = string.Empty,
                TrianglesNumber = item.TrianglesNumber,
                Touches = 0,
                AdditionalImages = item.AdditionalImages.Select(image => new ImageDto()
                {
                    Id = image.Id,
                    Sort = image.Sort,
                    SmallExt = image.SmallExt,
                    LargeExt = image.LargeExt,
                }).ToArray(),
                CustomProps = new ItemCustomPropsDto
                {
                    MaxVersion = item.CustomProps.MaxVersion,
                    TextureImageDepth = item.CustomProps.TextureImageDepth,
                    TextureImageWidth = item.CustomProps.TextureImageWidth,
                    TextureImageHeight = item.CustomProps.TextureImageHeight,
                    TextureType = item.CustomProps.TextureType,
                    TextureFiles = item.CustomProps.TextureFiles?.Select(file => new ItemCustomPropsTextureFileDto
                    {
                        Sort = file.Sort,
                        FileName = file.FileName,
                        ImageDepth = file.ImageDepth,
                        TextureType = file.TextureType
                    }).ToArray()
                }
            };

            return dto;
        }
    }
}
