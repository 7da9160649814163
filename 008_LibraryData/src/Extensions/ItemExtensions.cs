/*
 * Converts items between the server DTO, the stored entity and the UI model, and answers small
 * questions about a model item's type and state. The two ToEntity methods flatten enums,
 * materials, dimensions and additional images into ints and delimited strings, and ToModel parses
 * them back, so the formats on both sides must stay in step. Custom properties travel as JSON
 * through a private serialize and deserialize pair that swallows errors and uses an empty string
 * or null for nothing stored.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Library.Domain.Annotations;
using Library.Domain.DTO;
using Library.Domain.Entities;
using Library.Domain.Models;
using Library.Infrastructure.Extensions;
using Newtonsoft.Json;

namespace Library.Data.Extensions;

public static class ItemExtensions
{
    /// <summary>
    /// Only decal items carry a meaningful mapping, so any other type yields 0 instead of its
    /// ItemMapping value.
    /// </summary>
    public static int GetMappingValue(this ModelItem item)
    {
        return item.Type != ItemType.Decal ? default : (int)item.ItemMapping;
    }

    /// <summary>
    /// Color items never allow dropping the first image; every other type allows it only when
    /// viewModelValue is true.
    /// </summary>
    public static bool IsDropFirstImageAllowed([NotNull] this ModelItem item, bool viewModelValue)
    {
        return viewModelValue == true && item.Type != ItemType.Color;
    }

    /// <summary>
    /// Color items always allow dragging whatever the caller passes; other types follow
    /// viewModelValue.
    /// </summary>
    public static bool IsItemDragAndDropAllowed([NotNull] this ModelItem item, bool viewModelValue)
    {
        return viewModelValue == true || item.Type == ItemType.Color;
    }

    /// <summary>
    /// Same rule as for whole items: always true for Color, otherwise viewModelValue.
    /// </summary>
    public static bool IsImageDragAndDropAllowed([NotNull] this ModelItem item, bool viewModelValue)
    {
        return viewModelValue == true || item.Type == ItemType.Color;
    }

    /// <summary>
    /// A personal item is always stored as owned, and a server item always starts in the NotCached
    /// state.
    /// </summary>
    public static Item ToEntity(this ItemDto item, bool isPersonal)
    {
        // Materials are stored as comma-separated ints, dimensions are joined with ';' and images
        // are stored as comma-separated Sort:Id pairs, so images with Sort 2/Id 10 and Sort 1/Id 7
        // become "2:10,1:7". ItemMaterials, Dimensions and AdditionalImages must be non-null,
        // because Select and string.Join throw on null.
        return new Item
        {
            Id = item.Id,
            Name = item.Name,
            EnglishName = item.EnglishName,
            IsPersonal = isPersonal,
            Url = item.Url,
            VendorId = item.VendorId,
            ItemType = (int)item.ItemType,
            ItemForm = (int)item.ItemForm,
            ItemRender = (int)item.ItemRender,
            ItemMapping = (int)item.ItemMapping,
            ItemMaterials = string.Join(",", item.ItemMaterials.Select(material => (int)material)),
            CategoryId = item.CategoryId,
            Description = item.Description,
            ActiveStatus = (int)item.ActiveStatus,
            AccessStatus = (int)item.AccessStatus,
            IsOwned = item.IsOwned || isPersonal,
            CanBeShared = item.CanBeShared,
            CreatedAt = item.CreatedAt,
            CreatedBy = item.CreatedBy,
            Version = item.Version,
            Hash = item.Hash,
            Size = item.Size,
            Dimensions = string.Join(";", item.Dimensions),
            Grade = item.Grade,
            TrianglesNumber = item.TrianglesNumber,
            RetailArticle = item.RetailArticle,
            IsAllowPurchaseBySubscription = item.IsAllowPurchaseBySubscription,
            Price = item.Price,
            State = (int)ItemState.NotCached,
            Touches = item.Touches,
            AdditionalImages = string.Join(",", item.AdditionalImages.Select(i => $"{i.Sort}:{i.Id}")),
            CustomProps = SerializeCustomProps(item.CustomProps),
        };
    }

    /// <summary>
    /// Unlike the DTO overload, this keeps the model's own IsOwned and State and takes the ids from
    /// the attached Vendor and Category, so Vendor, Category and CustomProps must be non-null.
    /// </summary>
    public static Item ToEntity(this ModelItem item)
    {
        // Custom properties are copied field by field into a DTO so they share the JSON format
        // written from server data; a null TextureFiles stays null and is left out of the JSON.
        return new Item
        {
            Id = item.Id,
            Name = item.Name,
            EnglishName = item.EnglishName,
            IsPersonal = item.IsPersonal,
            Url = item.Url,
            VendorId = item.Vendor.Id,
            ItemType = (int)item.Type,
            ItemForm = (int)item.ItemForm,
            ItemRender = (int)item.ItemRender,
            ItemMapping = (int)item.ItemMapping,
            ItemMaterials = string.Join(",", item.ItemMaterials.Select(material => (int)material)),
            CategoryId = item.Category.Id,
            Description = item.Description,
            ActiveStatus = (int)item.ActiveStatus,
            AccessStatus = (int)item.AccessStatus,
            IsOwned = item.IsOwned,
            CanBeShared = item.CanBeShared,
            CreatedAt = item.CreatedAt,
            CreatedBy = item.CreatedBy,
            Version = item.Version,
            Hash = item.Hash,
            Size = item.Size,
            Dimensions = string.Join(";", item.Dimensions),
            Grade = item.Grade,
            TrianglesNumber = item.TrianglesNumber,
            RetailArticle = item.RetailArticle,
            IsAllowPurchaseBySubscription = item.IsAllowPurchaseBySubscription,
            Price = item.Price,
            State = (int)item.State,
            Touches = item.Touches,
            AdditionalImages = string.Join(",", item.AdditionalImages.Select(i => $"{i.Sort}:{i.Id}")),
            CustomProps = SerializeCustomProps(new ItemCustomPropsDto
            {
                IsImagesInProcessing = item.CustomProps.IsImagesInProcessing,
                DraftCreatedByUserId = item.CustomProps.DraftCreatedByUserId,
                ExternalItemId = item.CustomProps.ExternalItemId,
                ExternalItemLink = item.CustomProps.ExternalItemLink,
                ExternalAuthorLink = item.CustomProps.ExternalAuthorLink,
                SuggestedVendorName = item.CustomProps.SuggestedVendorName,
                SuggestedVendorUrl = item.CustomProps.SuggestedVendorUrl,
                SuggestedCategoryName = item.CustomProps.SuggestedCategoryName,
                RejectedDescription = item.CustomProps.RejectedDescription,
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
                    TextureType = file.TextureType,
                }).ToArray(),
            }),
        };
    }

    /// <summary>
    /// The caller supplies the category and vendor, and IsOwned is recomputed so that personal
    /// items always read as owned.
    /// </summary>
    public static ModelItem ToModel(this Item item, CategoryItem category, VendorItem vendor)
    {
        // A null image string becomes empty, and each comma-separated entry is split on ':' and
        // parsed to ints, so a non-numeric part throws FormatException; "2:10,1:7" yields
        // [[2,10],[1,7]].
        var parsedImages = item.AdditionalImages.EmptyIfNull().Split(',').Where(StringExtensions.IsSignificant)
            .Select(i => i.Split(':').Where(StringExtensions.IsSignificant).Select(int.Parse).ToArray()).ToArray();

        // True when every entry is a Sort:Id pair, and also true for an empty list; a single-value
        // entry is read as a bare id.
        var allHasSort = parsedImages.All(imageValues => imageValues.Length > 1);

        // When every entry has a sort, entries are ordered by Sort before the 1-based Index is
        // assigned, so [[2,10],[1,7]] becomes Id 7/Sort 1/Index 1 and Id 10/Sort 2/Index 2.
        // Otherwise stored order is kept, and bare-id entries get no Sort.
        var list = (allHasSort ? parsedImages.OrderBy(imageValues => imageValues[0]).ToArray() : parsedImages).Select((imageValues, index) =>
            imageValues.Length <= 1
                ? new ItemImage { Id = imageValues[0], Index = index + 1 }
                : new ItemImage { Id = imageValues[1], Sort = imageValues[0], Index = index + 1 }).ToList();

        // Null when nothing was stored or the JSON could not be read; the CustomProps built below
        // then has every field null.
        var customProps = DeserializeCustomProps(item.CustomProps);

        // The list is ordered again by Sort then Id, while each Index keeps the position assigned
        // above.
        var additionalImages = new ObservableCollection<ItemImage>(list.OrderBy(i => i.Sort).ThenBy(i => i.Id));
        // Material ints not defined in ItemMaterial are dropped, so "2,99" keeps only material 2
        // when 99 is undefined; a null string gives an empty collection.
        var itemMaterialsEnums = item.ItemMaterials?.Split(',')
            .Where(StringExtensions.IsSignificant)
            .Select(int.Parse)
            .Where(material => material.IsEnumDefined<ItemMaterial>())
            .Select(material => material.ToEnum<ItemMaterial>())
            .ToArray() ?? Array.Empty<ItemMaterial>();
        var itemMaterials = new ObservableCollection<ItemMaterial>(itemMaterialsEnums);
        // Values are parsed with float.Parse under the current culture, the same culture
        // string.Join used when writing them; a null string gives an empty array.
        var itemDimensions = item.Dimensions?.Split(';')
            .Where(StringExtensions.IsSignificant)
            .Select(float.Parse)
            .ToArray() ?? Array.Empty<float>();

        // State is cast with no range check, while the other enum columns go through ToEnum with
        // an enum value passed in, such as ItemType.Color. MainImage always starts as an empty
        // ItemImage, and CustomProps is never null.
        return new ModelItem
        {
            Id = item.Id,
            Name = item.Name,
            EnglishName = item.EnglishName,
            IsPersonal = item.IsPersonal,
            Url = item.Url,
            Vendor = vendor,
            Type = item.ItemType.ToEnum(ItemType.Color),
            ItemForm = item.ItemForm.ToEnum(ItemForm.Rigid),
            ItemRender = item.ItemRender.ToEnum(ItemRender.Diffuse),
            ItemMapping = item.ItemMapping.ToEnum(ItemMapping.RealWorldMapSize),
            ItemMaterials = itemMaterials,
            Category = category,
            Description = item.Description,
            ActiveStatus = item.ActiveStatus.ToEnum(ItemActiveStatus.Active),
            AccessStatus = item.AccessStatus.ToEnum(ItemAccessStatus.Free),
            IsOwned = item.IsOwned || item.IsPersonal,
            CanBeShared = item.CanBeShared,
            CreatedAt = item.CreatedAt,
            CreatedBy = item.CreatedBy,
            MainImage = new ItemImage(),
            Version = item.Version,
            Hash = item.Hash,
            Size = item.Size,
            Dimensions = itemDimensions,
            Grade = item.Grade,
            TrianglesNumber = item.TrianglesNumber,
            RetailArticle = item.RetailArticle,
            IsAllowPurchaseBySubscription = item.IsAllowPurchaseBySubscription,
            Price = item.Price,
            State = (ItemState)item.State,
            Touches = item.Touches,
            AdditionalImages = additionalImages,
            CustomProps = new ItemCustomProps
            {
                IsImagesInProcessing = customProps?.IsImagesInProcessing,
                DraftCreatedByUserId = customProps?.DraftCreatedByUserId,
                ExternalItemId = customProps?.ExternalItemId,
                ExternalItemLink = customProps?.ExternalItemLink,
                ExternalAuthorLink = customProps?.ExternalAuthorLink,
                SuggestedVendorName = customProps?.SuggestedVendorName,
                SuggestedVendorUrl = customProps?.SuggestedVendorUrl,
                SuggestedCategoryName = customProps?.SuggestedCategoryName,
                RejectedDescription = customProps?.RejectedDescription,
                MaxVersion = customProps?.MaxVersion,
                TextureImageDepth = customProps?.TextureImageDepth,
                TextureImageWidth = customProps?.TextureImageWidth,
                TextureImageHeight = customProps?.TextureImageHeight,
                TextureType = customProps?.TextureType,
                TextureFiles = customProps?.TextureFiles?.Select(file => new ItemCustomPropsTextureFile
                {
                    Sort = file?.Sort,
                    FileName = file?.FileName,
                    ImageDepth = file?.ImageDepth,
                    TextureType = file?.TextureType,
                }).ToArray(),
            },
        };
    }

    /// <summary>
    /// Paused and DownloadFilter count as downloading alongside Downloading.
    /// </summary>
    public static bool IsDownloadingState(this ModelItem item)
    {
        return item.State is ItemState.Downloading or ItemState.Paused ||
               item.State == ItemState.DownloadFilter;
    }

    /// <summary>
    /// An item whose custom properties are all unset is stored with an empty string rather than
    /// JSON.
    /// </summary>
    private static string SerializeCustomProps(ItemCustomPropsDto customProps)
    {
        try
        {
            if (!customProps.IsImagesInProcessing.HasValue &&
                customProps.DraftCreatedByUserId is null &&
                customProps.ExternalItemId is null &&
                customProps.ExternalItemLink is null &&
                customProps.ExternalAuthorLink is null &&
                customProps.SuggestedVendorName is null &&
                customProps.SuggestedVendorUrl is null &&
                customProps.SuggestedCategoryName is null &&
                customProps.RejectedDescription is null &&
                !customProps.MaxVersion.HasValue &&
                !customProps.TextureImageDepth.HasValue &&
                !customProps.TextureImageWidth.HasValue &&
                !customProps.TextureImageHeight.HasValue &&
                !customProps.TextureType.HasValue &&
                customProps.TextureFiles is null)
            {
                return string.Empty;
            }

            // Null properties are omitted from the JSON, and DeserializeCustomProps leaves any
            // omitted field null.
            return JsonConvert.SerializeObject(customProps, new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore
            });
        }
        catch
        {
            // Any exception, including the one a null customProps raises in the check above,
            // yields an empty string instead of propagating.
            return string.Empty;
        }
    }

    /// <summary>
    /// Text that IsSignificant rejects yields null without parsing.
    /// </summary>
    private static ItemCustomPropsDto DeserializeCustomProps(string customProps)
    {
        try
        {
            return customProps.IsSignificant()
                ? JsonConvert.DeserializeObject<ItemCustomPropsDto>(customProps)
                : null;
        }
        catch
        {
            // Malformed JSON yields null, so ToModel builds empty custom props instead of failing
            // the whole item.
            return null;
        }
    }
}
