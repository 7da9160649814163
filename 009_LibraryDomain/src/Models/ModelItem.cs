using GalaSoft.MvvmLight;
using System;
using System.Collections.ObjectModel;
using System.Threading;

namespace Library.Domain.Models
{
	/// <summary>
	/// Класс модели объекта для библиотеки
	/// </summary>
	public class ModelItem : ObservableObject
	{
		private string _id;
		private string _name;
		private string _englishName;
		private string _url;
		private bool _isPersonal;
		private VendorItem _vendor;
		private ItemType _type;
		private ItemForm _itemForm;
		private ItemRender _itemRender;
		private ItemMapping _itemMapping;
		private ObservableCollection<ItemMaterial> _itemMaterials;
		private CategoryItem _category;
		private string _description;
		private ItemActiveStatus _activeStatus;
		private ItemAccessStatus _accessStatus;
		private bool _isOwned;
		private int _version;
		private int _previousVersion;
		private ItemState _state;
		private ItemLabel _label;
		private ItemMappingLabel _mappingLabel;
		private decimal _price;
		private string _hash;
		private long _size;
		private int _grade;
		private int _trianglesNumber;
		private string _retailArticle;
		private bool _isAllowPurchaseBySubscription;
		private float[] _dimensions;
		private ItemCustomProps _customProps;
		private int _touches;
		private bool _canBeShared;
		private DateTime _createdAt;
		private string _createdBy;
		private ItemImage _mainImage;
		private int _progress;
		private bool _isFree;
		private bool _isInActiveCollection;
		private bool _isSendToMaxAvailable;
		private bool _isMenuItemOpened;
		private bool _isSelectedInBasket;
		private bool _isShowGoToSubjectCategory;
		private decimal? _priceWithDiscount;
		private decimal? _priceWithPaidSubscription;
		private int? _priceBenefitPercent;
		private int? _actualMaxVersion;
		private ObservableCollection<ItemImage> _additionalImages;

		/// <summary>
		/// Created empty so bindings see a collection instead of null, unless someone assigns null
		/// later.
		/// </summary>
		public ObservableCollection<object> RemoveFromCollectionCommands { get; set; } = new ObservableCollection<object>();

		#region Constructors

		/// <summary>
		/// Define a new instance of ModelItem.
		/// </summary>
		public ModelItem()
		{
			// Both collections start empty, so consumers can add to them without a null check
			// until a setter replaces them.
			ItemMaterials = new ObservableCollection<ItemMaterial>();
			AdditionalImages = new ObservableCollection<ItemImage>();

			// The dependent setters recalculate only when a value actually changes. All inputs are
			// still at their defaults here, so without these calls the derived values would stay
			// at their enum defaults until something changed.
			IsFree = CalculateIsFree(AccessStatus, IsOwned);
			// Runs after IsFree because the label calculation reads it.
			Label = CalculateLabel(ActiveStatus, AccessStatus, IsPersonal, IsOwned, IsFree);
			MappingLabel = CalculateMappingLabel(Type, ItemMapping);
			IsSendToMaxAvailable = CalculateSendToMaxAvailable(Type, State);
		}
		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the id of this object.
		/// </summary>
		public string Id
		{
			get { return _id; }
			set { Set(ref _id, value, nameof(Id)); }
		}

		/// <summary>
		/// Gets or sets the name of this object.
		/// </summary>
		public string Name
		{
			get { return _name; }
			set { Set(ref _name, value, nameof(Name)); }
		}

		/// <summary>
		/// Gets or sets the english name of this object.
		/// </summary>
		public string EnglishName
		{
			get { return _englishName; }
			set { Set(ref _englishName, value, nameof(EnglishName)); }
		}

		/// <summary>
		/// Gets or sets the flag IsPersonal
		/// </summary>
		public bool IsPersonal
		{
			get { return _isPersonal; }
			set
			{
				// Label is recalculated only on a real change, so setting the same flag again
				// leaves any label assigned by hand in place.
				if (Set(ref _isPersonal, value, nameof(IsPersonal)))
				{
					Label = CalculateLabel(ActiveStatus, AccessStatus, IsPersonal, IsOwned, IsFree);
				}
			}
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
		/// Gets or sets the vendor of this item.
		/// </summary>
		public VendorItem Vendor
		{
			get { return _vendor; }
			set { Set(ref _vendor, value, nameof(Vendor)); }
		}

		/// <summary>
		/// Gets or sets the type of this item.
		/// </summary>
		public ItemType Type
		{
			get { return _type; }
			set
			{
				if (Set(ref _type, value, nameof(Type)))
				{
					// Type feeds both calculations, while ItemMapping and State each feed only one
					// of them.
					MappingLabel = CalculateMappingLabel(Type, ItemMapping);
					IsSendToMaxAvailable = CalculateSendToMaxAvailable(Type, State);
				}
			}
		}

		/// <summary>
		/// Gets or sets the itemForm = only for modelItem
		/// </summary>
		public ItemForm ItemForm
		{
			get { return _itemForm; }
			set { Set(ref _itemForm, value, nameof(ItemForm)); }
		}

		/// <summary>
		/// Gets or sets the itemRender
		/// </summary>
		public ItemRender ItemRender
		{
			get { return _itemRender; }
			set { Set(ref _itemRender, value, nameof(ItemRender)); }
		}

		/// <summary>
		/// Gets or sets the itemMapping
		/// </summary>
		public ItemMapping ItemMapping
		{
			get { return _itemMapping; }
			set
			{
				if (Set(ref _itemMapping, value, nameof(ItemMapping)))
				{
					MappingLabel = CalculateMappingLabel(Type, ItemMapping);
				}
			}
		}

		/// <summary>
		/// Gets or sets the itemMaterial = used this property only for modelItems
		/// </summary>
		public ObservableCollection<ItemMaterial> ItemMaterials
		{
			get { return _itemMaterials; }
			set { Set(ref _itemMaterials, value, nameof(ItemMaterials)); }
		}

		/// <summary>
		/// Gets or sets the category of this item.
		/// </summary>
		public CategoryItem Category
		{
			get { return _category; }
			set { Set(ref _category, value, nameof(Category)); }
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
		/// Gets or sets the active status of this item.
		/// </summary>
		public ItemActiveStatus ActiveStatus
		{
			get { return _activeStatus; }
			set
			{
				if (Set(ref _activeStatus, value, nameof(ActiveStatus)))
				{
					Label = CalculateLabel(ActiveStatus, AccessStatus, IsPersonal, IsOwned, IsFree);
				}
			}
		}

		/// <summary>
		/// Gets or sets the access status of this item.
		/// </summary>
		public ItemAccessStatus AccessStatus
		{
			get { return _accessStatus; }
			set
			{
				// IsFree is updated first because the label reads it. If IsFree changes, its own
				// setter already recalculates Label, and the next line covers the case where it
				// stays the same.
				if (Set(ref _accessStatus, value, nameof(AccessStatus)))
				{
					IsFree = CalculateIsFree(AccessStatus, IsOwned);
					Label = CalculateLabel(ActiveStatus, AccessStatus, IsPersonal, IsOwned, IsFree);
				}
			}
		}

		/// <summary>
		/// Gets or sets the flag IsOwned
		/// </summary>
		public bool IsOwned
		{
			get { return _isOwned; }
			set
			{
				if (Set(ref _isOwned, value, nameof(IsOwned)))
				{
					IsFree = CalculateIsFree(AccessStatus, IsOwned);
					Label = CalculateLabel(ActiveStatus, AccessStatus, IsPersonal, IsOwned, IsFree);
				}
			}
		}

		/// <summary>
		/// Gets or sets the version of this object.
		/// </summary>
		public int Version
		{
			get { return _version; }
			set { Set(ref _version, value, nameof(Version)); }
		}

		/// <summary>
		/// Gets or sets the previous version of this item.
		/// </summary>
		/// <value>
		/// Индекс предыдущей версии.
		/// </value>
		public int PreviousVersion
		{
			get { return _previousVersion; }
			set { Set(ref _previousVersion, value, nameof(PreviousVersion)); }
		}

		/// <summary>
		/// Gets or sets the states of this item.
		/// </summary>
		public ItemState State
		{
			get { return _state; }
			set
			{
				if (Set(ref _state, value, nameof(State)))
				{
					IsSendToMaxAvailable = CalculateSendToMaxAvailable(Type, State);
				}
			}
		}

		/// <summary>
		/// Gets or sets the label of this item.
		/// </summary>
		/// <value>
		/// Метка.
		/// </value>
		public ItemLabel Label
		{
			get { return _label; }
			// The setter is public, so a label assigned from outside lasts only until the next
			// change to ActiveStatus, AccessStatus, IsPersonal, IsOwned, Price or IsFree.
			set { Set(ref _label, value, nameof(Label)); }
		}

		/// <summary>
		/// Gets or sets the Mapping label
		/// </summary>
		public ItemMappingLabel MappingLabel
		{
			get { return _mappingLabel; }
			// A value assigned from outside is overwritten on the next change to Type or
			// ItemMapping.
			set { Set(ref _mappingLabel, value, nameof(MappingLabel)); }
		}

		/// <summary>
		/// Gets or sets the price of this item.
		/// </summary>
		public decimal Price
		{
			get { return _price; }
			set
			{
				if (Set(ref _price, value, nameof(Price)))
				{
					IsFree = CalculateIsFree(AccessStatus, IsOwned);
					Label = CalculateLabel(ActiveStatus, AccessStatus, IsPersonal, IsOwned, IsFree);
				}
			}
		}

		/// <summary>
		/// Gets or sets the hash of this item.
		/// </summary>
		public string Hash
		{
			get { return _hash; }
			set { Set(ref _hash, value, nameof(Hash)); }
		}

		/// <summary>
		/// Gets or sets the size of this item.
		/// </summary>
		public long Size
		{
			get { return _size; }
			set { Set(ref _size, value, nameof(Size)); }
		}

		/// <summary>
		/// Gets or sets the grade of this item.
		/// </summary>
		public int Grade
		{
			get { return _grade; }
			set { Set(ref _grade, value, nameof(Grade)); }
		}

		/// <summary>
		/// Gets or sets the triangles number (only for model type)
		/// </summary>
		public int TrianglesNumber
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
		/// Gets or sets the IsAllowPurchaseBySubscription
		/// </summary>
		public bool IsAllowPurchaseBySubscription
		{
			get { return _isAllowPurchaseBySubscription; }
			set { Set(ref _isAllowPurchaseBySubscription, value, nameof(IsAllowPurchaseBySubscription)); }
		}

		/// <summary>
		/// Gets or sets the dimensions of this item.
		/// </summary>
		public float[] Dimensions
		{
			get { return _dimensions; }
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
		/// Gets or sets the count of downloads of this item.
		/// </summary>
		/// <value>
		/// Клиентское кол-во загрузок объекта.
		/// </value>
		public int Touches
		{
			get { return _touches; }
			set { Set(ref _touches, value, nameof(Touches)); }
		}

		/// <summary>
		/// Gets or sets the flag is can be shared.
		/// </summary>
		/// <value>
		/// Флаг возможности отправки по ссылке.
		/// </value>
		public bool CanBeShared
		{
			get { return _canBeShared; }
			set { Set(ref _canBeShared, value, nameof(CanBeShared)); }
		}

		/// <summary>
		/// Gets or sets the time of the creationg of this item.
		/// </summary>
		public DateTime CreatedAt
		{
			get { return _createdAt; }
			set { Set(ref _createdAt, value, nameof(CreatedAt)); }
		}

		/// <summary>
		/// Gets or sets the author of this item.
		/// </summary>
		public string CreatedBy
		{
			get { return _createdBy; }
			set { Set(ref _createdBy, value, nameof(CreatedBy)); }
		}

		/// <summary>
		/// Gets or sets the main image of this item.
		/// </summary>
		/// <value>
		/// Главный образ напрвления объекта.
		/// </value>
		public ItemImage MainImage
		{
			get { return _mainImage; }
			set { Set(ref _mainImage, value, nameof(MainImage)); }
		}

		/// <summary>
		/// Gets or sets progress of uploading or downloading if it started
		/// </summary>
		public int Progress
		{
			get { return _progress; }
			set { Set(ref _progress, value, nameof(Progress)); }
		}

		/// <summary>
		/// Gets the flag IsFree
		/// </summary>
		public bool IsFree
		{
			get { return _isFree; }
			private set
			{
				// Only the calculated value reaches this private setter, so IsFree always follows
				// AccessStatus and IsOwned.
				if (Set(ref _isFree, value, nameof(IsFree)))
				{
					Label = CalculateLabel(ActiveStatus, AccessStatus, IsPersonal, IsOwned, IsFree);
				}
			}
		}

		/// <summary>
		/// Gets or sets the flag IsInActiveCollection
		/// </summary>
		public bool IsInActiveCollection
		{
			get { return _isInActiveCollection; }
			set { Set(ref _isInActiveCollection, value, nameof(IsInActiveCollection)); }
		}

		/// <summary>
		/// Gets the flag IsSendToMaxAvailable
		/// </summary>
		public bool IsSendToMaxAvailable
		{
			get { return _isSendToMaxAvailable; }
			private set { Set(ref _isSendToMaxAvailable, value, nameof(IsSendToMaxAvailable)); }
		}

		/// <summary>
		/// Gets or sets the IsMenuItemOpened
		/// </summary>
		public bool IsMenuItemOpened
		{
			get { return _isMenuItemOpened; }
			set { Set(ref _isMenuItemOpened, value, nameof(IsMenuItemOpened)); }
		}

		/// <summary>
		/// Gets or sets the IsSelectedInBasket
		/// </summary>
		public bool IsSelectedInBasket
		{
			get { return _isSelectedInBasket; }
			set { Set(ref _isSelectedInBasket, value, nameof(IsSelectedInBasket)); }
		}

		/// <summary>
		/// Gets or sets the IsShowGoToSubjectCategory
		/// </summary>
		public bool IsShowGoToSubjectCategory
		{
			get { return _isShowGoToSubjectCategory; }
			set { Set(ref _isShowGoToSubjectCategory, value, nameof(IsShowGoToSubjectCategory)); }
		}

		/// <summary>
		/// Gets or sets the price with current discount
		/// </summary>
		public decimal? PriceWithDiscount
		{
			get { return _priceWithDiscount; }
			set { Set(ref _priceWithDiscount, value, nameof(PriceWithDiscount)); }
		}

		/// <summary>
		/// Gets or sets the price with paid (Pro) subscription without regard to current discount
		/// </summary>
		public decimal? PriceWithPaidSubscription
		{
			get { return _priceWithPaidSubscription; }
			set { Set(ref _priceWithPaidSubscription, value, nameof(PriceWithPaidSubscription)); }
		}

		/// <summary>
		/// Gets or sets the price benefit of buying by subscription comparing buying by tokens
		/// </summary>
		public int? PriceBenefitPercent
		{
			get { return _priceBenefitPercent; }
			set { Set(ref _priceBenefitPercent, value, nameof(PriceBenefitPercent)); }
		}

		/// <summary>
		/// Gets or sets the actual max version
		/// </summary>
		public int? ActualMaxVersion
		{
			get { return _actualMaxVersion; }
			set { Set(ref _actualMaxVersion, value, nameof(ActualMaxVersion)); }
		}

		/// <summary>
		/// Gets or sets the additional images
		/// </summary>
		public ObservableCollection<ItemImage> AdditionalImages
		{
			get { return _additionalImages; }
			// Replacing the collection notifies, but the same is true of adding to it only through
			// the collection's own events.
			set { Set(ref _additionalImages, value, nameof(AdditionalImages)); }
		}

		/// <summary>
		/// Download token source
		/// </summary>
		public CancellationTokenSource DownloadTokenSource { get; set; }

		#endregion

		#region Methods

		private static bool CalculateSendToMaxAvailable(ItemType type, ItemState state)
		{
			// Gives true only for items in the Cached state whose type is Model, Scene, Material
			// or Other; any other type, such as Multitexture, gives false.
			return (type == ItemType.Model || type == ItemType.Scene || type == ItemType.Material || type == ItemType.Other) && state == ItemState.Cached;
		}

		private static bool CalculateIsFree(ItemAccessStatus accessStatus, bool isOwned)
		{
			// Ownership always makes an item free. Otherwise only Standard, Paid (for sale) and Pro
			// count as not free, so any other access status is free. For example, Paid and not owned
			// gives false, while Paid and owned gives true.
			var isFree = isOwned || (accessStatus != ItemAccessStatus.Paid && accessStatus != ItemAccessStatus.Standard && accessStatus != ItemAccessStatus.Pro);

			return isFree;
		}

		private static ItemLabel CalculateLabel(ItemActiveStatus activeStatus, ItemAccessStatus accessStatus, bool isPersonal, bool isOwned, bool isFree)
		{
			// The checks run in priority order, and Draft wins over everything, including personal
			// items.
			if (activeStatus == ItemActiveStatus.Draft)
				return ItemLabel.Draft;

			// Personal items never reach the moderation, rejection or price labels, so a personal
			// item that is on moderation is shown as Personal.
			if (isPersonal)
			{
				if (activeStatus == ItemActiveStatus.Disable)
					return ItemLabel.PersonalDisabled;
				else
					return ItemLabel.Personal;
			}

			if (activeStatus == ItemActiveStatus.OnModeration)
				return ItemLabel.Moderation;

			if (activeStatus == ItemActiveStatus.Rejected)
				return ItemLabel.Rejected;

			// Paid and Pro are checked before isFree, so an owned Paid item gets OwnedPaid and not
			// OwnedFree, even though isFree is true.
			if (accessStatus == ItemAccessStatus.Paid)
			{
				if (!isOwned)
					return ItemLabel.Paid;
				else
					return ItemLabel.OwnedPaid;
			}

			if (accessStatus == ItemAccessStatus.Pro)
			{
				if (!isOwned)
					return ItemLabel.Pro;
				else
					return ItemLabel.OwnedPro;
			}

			// ForSale has no label of its own: if it is owned, isFree is true and it gets
			// OwnedFree; if it isn't, it falls through to None.
			if (isFree)
			{
				if (!isOwned)
					return ItemLabel.Free;
				else
					return ItemLabel.OwnedFree;
			}

			return ItemLabel.None;
		}

		private static ItemMappingLabel CalculateMappingLabel(ItemType type, ItemMapping mapping)
		{
			switch (type)
			{
				case ItemType.Material:
					switch (mapping)
					{
						case ItemMapping.RealWorldMapSize: return ItemMappingLabel.RealWorldMapSize;
						case ItemMapping.Classic: return ItemMappingLabel.Classic;
						case ItemMapping.Triplanar: return ItemMappingLabel.Triplanar;
						case ItemMapping.Blended: return ItemMappingLabel.Blended;
						// Any mapping value not listed here falls back to RealWorldMapSize for
						// materials.
						default: return ItemMappingLabel.RealWorldMapSize;
					}

				case ItemType.Multitexture:
					return ItemMappingLabel.Multitexture;

				// For types other than Material and Multitexture the mapping is ignored.
				default: return ItemMappingLabel.None;
			}
		}
		#endregion
	}
}
