/*
 * Carries optional extra attributes of an item: draft and rejection text, external links and IDs,
 * suggested vendor and category names, a version number and texture details. Each property
 * notifies bound views through MvvmLight's Set only when its value changes. Every value type is
 * nullable, so an unset attribute stays distinct from zero or false. Texture data sits at two
 * levels: summary image dimensions and type here, and one ItemCustomPropsTextureFile per file in
 * TextureFiles.
 */
using GalaSoft.MvvmLight;
using Library.Domain.Enums;

namespace Library.Domain.Models;

public class ItemCustomProps : ObservableObject
{
    /// <summary>
    /// Nullable, so the property has three states: null, false and true. Bindings must handle null
    /// as well.
    /// </summary>
    private bool? _isImagesInProcessing;
    public bool? IsImagesInProcessing
    {
        get => _isImagesInProcessing;
        set => Set(ref _isImagesInProcessing, value);
    }

    private string _draftCreatedByUserId;
    public string DraftCreatedByUserId
    {
        get => _draftCreatedByUserId;
        set => Set(ref _draftCreatedByUserId, value);
    }

    private string _externalItemId;
    public string ExternalItemId
    {
        get => _externalItemId;
        set => Set(ref _externalItemId, value);
    }

    private string _externalItemLink;
    public string ExternalItemLink
    {
        get => _externalItemLink;
        set => Set(ref _externalItemLink, value);
    }

    private string _externalAuthorLink;
    public string ExternalAuthorLink
    {
        get => _externalAuthorLink;
        set => Set(ref _externalAuthorLink, value);
    }

    private string _suggestedVendorName;
    public string SuggestedVendorName
    {
        get => _suggestedVendorName;
        set => Set(ref _suggestedVendorName, value);
    }

    private string _suggestedVendorUrl;
    public string SuggestedVendorUrl
    {
        get => _suggestedVendorUrl;
        set => Set(ref _suggestedVendorUrl, value);
    }

    private string _suggestedCategoryName;
    public string SuggestedCategoryName
    {
        get => _suggestedCategoryName;
        set => Set(ref _suggestedCategoryName, value);
    }

    private string _rejectedDescription;
    public string RejectedDescription
    {
        get => _rejectedDescription;
        set => Set(ref _rejectedDescription, value);
    }

    private int? _maxVersion;
    public int? MaxVersion
    {
        get => _maxVersion;
        set => Set(ref _maxVersion, value);
    }

    private int? _textureImageDepth;
    public int? TextureImageDepth
    {
        get => _textureImageDepth;
        set => Set(ref _textureImageDepth, value);
    }

    private int? _textureImageWidth;
    public int? TextureImageWidth
    {
        get => _textureImageWidth;
        set => Set(ref _textureImageWidth, value);
    }

    private int? _textureImageHeight;
    public int? TextureImageHeight
    {
        get => _textureImageHeight;
        set => Set(ref _textureImageHeight, value);
    }

    private ItemTextureType? _textureType;
    public ItemTextureType? TextureType
    {
        get => _textureType;
        set => Set(ref _textureType, value);
    }

    /// <summary>
    /// Replacing the array raises PropertyChanged, but changing an element inside it does not,
    /// because Set compares only the array reference. Assign a new array to refresh views.
    /// </summary>
    private ItemCustomPropsTextureFile[] _textureFiles;
    public ItemCustomPropsTextureFile[] TextureFiles
    {
        get => _textureFiles;
        set => Set(ref _textureFiles, value);
    }
}
