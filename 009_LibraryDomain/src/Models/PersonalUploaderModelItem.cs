/*
 * Tracks one local file being prepared and uploaded. It holds identity and path, classification
 * enums, category, description, geometry figures, images, texture files, state, error text and
 * progress. Every property except UploadTokenSource notifies bound views through MvvmLight's Set
 * when it changes. UploadTokenSource is a plain property: this class neither creates nor disposes
 * it, so whoever starts an upload assigns it and can cancel through it. OriginalItem keeps a
 * reference to a ModelItem alongside the upload's own fields.
 */
using GalaSoft.MvvmLight;
using Library.Domain.Enums;
using System.Threading;

namespace Library.Domain.Models;

public class PersonalUploaderModelItem : ObservableObject
{
    public CancellationTokenSource UploadTokenSource { get; set; }

    private string _id;
    public string Id
    {
        get => _id;
        set => Set(ref _id, value);
    }
    private string _name;
    public string Name
    {
        get => _name;
        set => Set(ref _name, value);
    }
    private string _path;
    public string Path
    {
        get => _path;
        set => Set(ref _path, value);
    }
    private ItemType? _type;
    public ItemType? Type
    {
        get => _type;
        set => Set(ref _type, value);
    }
    private ItemForm? _itemForm;
    public ItemForm? ItemForm
    {
        get => _itemForm;
        set => Set(ref _itemForm, value);
    }
    private ItemRender? _itemRender;
    public ItemRender? ItemRender
    {
        get => _itemRender;
        set => Set(ref _itemRender, value);
    }
    private ItemMapping? _itemMapping;
    public ItemMapping? ItemMapping
    {
        get => _itemMapping;
        set => Set(ref _itemMapping, value);
    }
    private ItemMaterial[] _itemMaterials;
    public ItemMaterial[] ItemMaterials
    {
        get => _itemMaterials;
        set => Set(ref _itemMaterials, value);
    }
    private int? _categoryId;
    public int? CategoryId
    {
        get => _categoryId;
        set => Set(ref _categoryId, value);
    }
    private string _description;
    public string Description
    {
        get => _description;
        set => Set(ref _description, value);
    }
    private UploaderItemState _state;
    public UploaderItemState State
    {
        get => _state;
        set => Set(ref _state, value);
    }
    private long? _size;
    public long? Size
    {
        get => _size;
        set => Set(ref _size, value);
    }
    private int? _trianglesNumber;
    public int? TrianglesNumber
    {
        get => _trianglesNumber;
        set => Set(ref _trianglesNumber, value);
    }
    /// <summary>
    /// A bare array whose length is not enforced here. ItemProperties keeps SizeX, SizeY and SizeZ
    /// as separate fields, and this class does not map between the two forms.
    /// </summary>
    private float[] _dimensions;
    public float[] Dimensions
    {
        get => _dimensions;
        set => Set(ref _dimensions, value);
    }
    private PersonalItemCustomProps _customProps;
    public PersonalItemCustomProps CustomProps
    {
        get => _customProps;
        set => Set(ref _customProps, value);
    }
    private string _image;
    public string Image
    {
        get => _image;
        set => Set(ref _image, value);
    }
    /// <summary>
    /// Like the other arrays here, this notifies only when the whole array is replaced, because Set
    /// compares references.
    /// </summary>
    private string[] _additionalImages;
    public string[] AdditionalImages
    {
        get => _additionalImages;
        set => Set(ref _additionalImages, value);
    }
    private string[] _multitextureFiles;
    public string[] MultitextureFiles
    {
        get => _multitextureFiles;
        set => Set(ref _multitextureFiles, value);
    }

    private string _lastError;
    public string LastError
    {
        get => _lastError;
        set => Set(ref _lastError, value);
    }

    /// <summary>
    /// An int with no range check, so values outside 0 to 100 are stored as given.
    /// </summary>
    private int _uploadPathProgress;
    public int UploadPathProgress
    {
        get => _uploadPathProgress;
        set => Set(ref _uploadPathProgress, value);
    }

    private ModelItem _originalItem;
    public ModelItem OriginalItem
    {
        get => _originalItem;
        set => Set(ref _originalItem, value);
    }
}
