using GalaSoft.MvvmLight;
using Library.Domain.Models;
using System.Threading;

namespace Library.Domain.Models
{
	/// <summary>
	/// Класс модели объекта загрузки в библиотеку
	/// </summary>
	public class UploaderModelItem : ObservableObject
	{
		/// <summary>
		/// Most fields are nullable, unlike in ModelItem, so that a value left unset stays null and
		/// can be told apart from zero, false or the first enum member.
		/// </summary>
		private string _id;
		private string _name;
		private string _englishName;
		private string _url;
		private int? _vendorId;
		private ItemType? _type;
		private ItemForm? _itemForm;
		private ItemRender? _itemRender;
		private ItemMapping? _itemMapping;
		/// <summary>
		/// Array-typed properties notify only when a different array instance is assigned; changing
		/// elements of the current array raises no PropertyChanged.
		/// </summary>
		private ItemMaterial[] _itemMaterials;
		private int? _categoryId;
		private string _description;
		private UploaderItemState _state;
		/// <summary>
		/// Null means no price was given; zero is a real price of zero.
		/// </summary>
		private decimal? _price;
		private long? _size;
		private int? _grade;
		private int? _trianglesNumber;
		private string _retailArticle;
		private float[] _dimensions;
		private ItemCustomProps _customProps;
		private ItemActiveStatus? _activeStatus;
		private ItemAccessStatus? _accessStatus;
		private int? _userGroupId;
		private string _author;
		/// <summary>
		/// This flag and Author are kept separately; nothing in this class keeps them in step, so
		/// whoever sends them decides which one wins.
		/// </summary>
		private bool? _isEmptyAuthor;
		private bool? _removeFromGroups;
		private bool? _isAutoGenerateTags;
		private string _path;
		private string _image;
		private string _properties;
		private string _articleFile;
		private string _descriptionFile;
		private string[] _tags;
		private string[] _itemData;
		private string[] _additionalImages;
		private string[] _multitextureFiles;
		private bool _isMultiUpload;
		private string _serverUrl;
		private string _lastError;
		/// <summary>
		/// Stored exactly as given, with no range check or clamping to a percentage.
		/// </summary>
		private int _uploadPathProgress;
		private ModelItem _originalItem;

		#region Properties

		/// <summary>
		/// Gets or sets the id of object
		/// </summary>
		public string Id
		{
			get { return _id; }
			// Set raises PropertyChanged only when the new value differs from the stored one, so
			// assigning the same value again notifies nothing.
			set { Set(ref _id, value, nameof(Id)); }
		}

		/// <summary>
		/// Gets or sets the name
		/// </summary>
		public string Name
		{
			get { return _name; }
			set { Set(ref _name, value, nameof(Name)); }
		}

		/// <summary>
		/// Gets or sets the name on English
		/// </summary>
		public string EnglishName
		{
			get { return _englishName; }
			set { Set(ref _englishName, value, nameof(EnglishName)); }
		}

		/// <summary>
		/// Gets or sets the url of this object.
		/// </summary>
		public string Url
		{
			get { return _url; }
			set { Set(ref _url, value, nameof(Url)); }
		}

		/// <summary>
		/// Gets or sets the id of vendor
		/// </summary>
		public int? VendorId
		{
			get { return _vendorId; }
			set { Set(ref _vendorId, value, nameof(VendorId)); }
		}

		/// <summary>
		/// Gets or sets the type of this item.
		/// </summary>
		public ItemType? Type
		{
			get { return _type; }
			set { Set(ref _type, value, nameof(Type)); }
		}

		/// <summary>
		/// Gets or sets the itemForm = only for modelItem
		/// </summary>
		public ItemForm? ItemForm
		{
			get { return _itemForm; }
			set { Set(ref _itemForm, value, nameof(ItemForm)); }
		}

		/// <summary>
		/// Gets or sets the itemRender
		/// </summary>
		public ItemRender? ItemRender
		{
			get { return _itemRender; }
			set { Set(ref _itemRender, value, nameof(ItemRender)); }
		}

		/// <summary>
		/// Gets or sets the itemMapping
		/// </summary>
		public ItemMapping? ItemMapping
		{
			get { return _itemMapping; }
			set { Set(ref _itemMapping, value, nameof(ItemMapping)); }
		}

		/// <summary>
		/// Gets or sets the itemMaterial = used this property only for modelItems
		/// </summary>
		public ItemMaterial[] ItemMaterials
		{
			get { return _itemMaterials; }
			set { Set(ref _itemMaterials, value, nameof(ItemMaterials)); }
		}

		/// <summary>
		/// Gets or sets the id of category
		/// </summary>
		public int? CategoryId
		{
			get { return _categoryId; }
			set { Set(ref _categoryId, value, nameof(CategoryId)); }
		}

		/// <summary>
		/// Gets or sets the description of this item.
		/// </summary>
		public string Description
		{
			get { return _description; }
			set { Set(ref _description, value, nameof(Description)); }
		}

		/// <summary>
		/// Gets or sets the states of uploading process.
		/// </summary>
		public UploaderItemState State
		{
			get { return _state; }
			set { Set(ref _state, value, nameof(State)); }
		}

		/// <summary>
		/// Gets or sets the price of this item.
		/// </summary>
		public decimal? Price
		{
			get { return _price; }
			set { Set(ref _price, value, nameof(Price)); }
		}

		/// <summary>
		/// Gets or sets the size of this item.
		/// </summary>
		public long? Size
		{
			get { return _size; }
			set { Set(ref _size, value, nameof(Size)); }
		}

		/// <summary>
		/// Gets or sets the grade of this item.
		/// </summary>
		public int? Grade
		{
			get { return _grade; }
			set { Set(ref _grade, value, nameof(Grade)); }
		}

		/// <summary>
		/// Gets or sets the triangles number (only for model type)
		/// </summary>
		public int? TrianglesNumber
		{
			get { return _trianglesNumber; }
			set { Set(ref _trianglesNumber, value, nameof(TrianglesNumber)); }
		}

		/// <summary>
		/// Gets or sets the retail article (only for model type)
		/// </summary>
		public string RetailArticle
		{
			get { return _retailArticle; }
			set { Set(ref _retailArticle, value, nameof(RetailArticle)); }
		}

		/// <summary>
		/// Gets or sets the dimensions of this item.
		/// </summary>
		public float[] Dimensions
		{
			get { return _dimensions; }
			// Compared by reference: assigning a new array with the same numbers still notifies,
			// while editing the existing array does not.
			set { Set(ref _dimensions, value, nameof(Dimensions)); }
		}

		/// <summary>
		/// Gets or sets the custom properties of this item.
		/// </summary>
		public ItemCustomProps CustomProps
		{
			get { return _customProps; }
			set { Set(ref _customProps, value, nameof(CustomProps)); }
		}

		/// <summary>
		/// Gets or sets the active status of this item
		/// </summary>
		public ItemActiveStatus? ActiveStatus
		{
			get { return _activeStatus; }
			set { Set(ref _activeStatus, value, nameof(ActiveStatus)); }
		}

		/// <summary>
		/// Gets or sets the access status of this item
		/// </summary>
		public ItemAccessStatus? AccessStatus
		{
			get { return _accessStatus; }
			set { Set(ref _accessStatus, value, nameof(AccessStatus)); }
		}

		/// <summary>
		/// Gets or sets the id of UserGroup (only for admins!)
		/// </summary>
		public int? UserGroupId
		{
			get { return _userGroupId; }
			set { Set(ref _userGroupId, value, nameof(UserGroupId)); }
		}

		/// <summary>
		/// Gets or sets the author of item (it can be set only by admins!)
		/// </summary>
		/// <remarks>
		/// If property is null than item do not change author and if this item already assembled then server not send it to assembly process.
		/// if property is '' (empty string) than item author become anonymous.
		/// </remarks>
		public string Author
		{
			get { return _author; }
			// Null and the empty string are different here, so don't normalise one into the other
			// before sending.
			set { Set(ref _author, value, nameof(Author)); }
		}

		/// <summary>
		/// Gets or sets the EmptyAuthor
		/// </summary>
		/// <remarks>
		/// Used to send to the server.
		/// If set to true, then Author will be zeroed
		/// </remarks>
		public bool? IsEmptyAuthor
		{
			get { return _isEmptyAuthor; }
			set { Set(ref _isEmptyAuthor, value, nameof(IsEmptyAuthor)); }
		}

		/// <summary>
		/// Gets or sets the RemoveFromGroups
		/// </summary>
		public bool? RemoveFromGroups
		{
			get { return _removeFromGroups; }
			set { Set(ref _removeFromGroups, value, nameof(RemoveFromGroups)); }
		}

		/// <summary>
		/// Gets or sets the IsAutoGenerateTags
		/// </summary>
		public bool? IsAutoGenerateTags
		{
			get { return _isAutoGenerateTags; }
			set { Set(ref _isAutoGenerateTags, value, nameof(IsAutoGenerateTags)); }
		}

		/// <summary>
		/// Gets or sets the path of this object.
		/// </summary>
		public string Path
		{
			get { return _path; }
			set { Set(ref _path, value, nameof(Path)); }
		}

		/// <summary>
		/// Gets or sets the path of preview image on this machine.
		/// </summary>
		public string Image
		{
			get { return _image; }
			set { Set(ref _image, value, nameof(Image)); }
		}

		/// <summary>
		/// Gets or sets the path to photoshop file from Alfacam
		/// </summary>
		public string Properties
		{
			get { return _properties; }
			set { Set(ref _properties, value, nameof(Properties)); }
		}

		/// <summary>
		/// Gets or sets the path of article file on this machine.
		/// </summary>
		public string ArticleFile
		{
			get { return _articleFile; }
			set { Set(ref _articleFile, value, nameof(ArticleFile)); }
		}

		/// <summary>
		/// Gets or sets the path of description file on this machine.
		/// </summary>
		public string DescriptionFile
		{
			get { return _descriptionFile; }
			set { Set(ref _descriptionFile, value, nameof(DescriptionFile)); }
		}

		/// <summary>
		/// Gets or sets the tags of this item.
		/// </summary>
		public string[] Tags
		{
			get { return _tags; }
			set { Set(ref _tags, value, nameof(Tags)); }
		}

		/// <summary>
		/// Gets or sets the custom data for model item.
		/// </summary>
		public string[] ItemData
		{
			get { return _itemData; }
			set { Set(ref _itemData, value, nameof(ItemData)); }
		}

		/// <summary>
		/// Gets or sets the additional images of this item.
		/// </summary>
		public string[] AdditionalImages
		{
			get { return _additionalImages; }
			set { Set(ref _additionalImages, value, nameof(AdditionalImages)); }
		}

		/// <summary>
		/// Gets or sets the multitexture files of this item.(for material type)
		/// </summary>
		public string[] MultitextureFiles
		{
			get { return _multitextureFiles; }
			set { Set(ref _multitextureFiles, value, nameof(MultitextureFiles)); }
		}

		/// <summary>
		/// Gets or sets the flag is multiUpload used
		/// </summary>
		public bool IsMultiUpload
		{
			get { return _isMultiUpload; }
			set { Set(ref _isMultiUpload, value, nameof(IsMultiUpload)); }
		}

		/// <summary>
		/// Gets or sets the url path to item on net
		/// </summary>
		public string ServerUrl
		{
			get { return _serverUrl; }
			set { Set(ref _serverUrl, value, nameof(ServerUrl)); }
		}

		/// <summary>
		/// Gets or sets the last error of uploading process
		/// </summary>
		public string LastError
		{
			get { return _lastError; }
			set { Set(ref _lastError, value, nameof(LastError)); }
		}

		/// <summary>
		/// Gets or sets the progress of uploading
		/// </summary>
		public int UploadPathProgress
		{
			get { return _uploadPathProgress; }
			// Setting the same progress value twice raises only one notification, so listeners
			// should not count updates.
			set { Set(ref _uploadPathProgress, value, nameof(UploadPathProgress)); }
		}

		/// <summary>
		/// Gets the CancellationTokenSource for this item uploading process
		/// </summary>
		public CancellationTokenSource UploadTokenSource { get; set; }

		/// <summary>
		/// Gets or sets the base item, needed for updating it
		/// </summary>
		public ModelItem OriginalItem
		{
			get { return _originalItem; }
			// Holds a reference to the ModelItem rather than a copy, so changes made through
			// either one are visible through the other.
			set { Set(ref _originalItem, value, nameof(OriginalItem)); }
		}
		#endregion
	}
}
