/*
 * Represents a collection for binding. It combines stored data (identity, lock flags, owner,
 * timestamps), the entries it holds, UI state flags and a nested tree of collections. Every
 * property except the two commands raises PropertyChanged through MvvmLight's Set, and only when
 * the value actually changes. Two animation flags clear themselves after a fixed delay, so a view
 * can set them to start an effect without resetting them. Parent and Collections link the tree in
 * both directions, but setting one does not set the other.
 */
using GalaSoft.MvvmLight;
using Library.Infrastructure.Extensions;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Library.Domain.Models
{
    public class CollectionItem : ObservableObject
    {
        #region Collection props

        private int _id;
        public int Id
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

        private bool _isFixed;        
        public bool IsFixed
        {
            get => _isFixed;
            set => Set(ref _isFixed, value);
        }

        private bool _isShareLocked;        
        public bool IsShareLocked
        {
            get => _isShareLocked;
            set => Set(ref _isShareLocked, value);
        }

        private bool _isAddItemLocked;        
        public bool IsAddItemLocked
        {
            get => _isAddItemLocked;
            set => Set(ref _isAddItemLocked, value);
        }

        private bool _isDeleteItemLocked;        
        public bool IsDeleteItemLocked
        {
            get => _isDeleteItemLocked;
            set => Set(ref _isDeleteItemLocked, value);
        }

        private bool _canBeShared;        
        public bool CanBeShared
        {
            get => _canBeShared;
            set => Set(ref _canBeShared, value);
        }        

        private DateTime _createdAt;        
        public DateTime CreatedAt
        {
            get => _createdAt;
            set => Set(ref _createdAt, value);
        }

        private DateTime _updatedAt;        
        public DateTime UpdatedAt
        {
            get => _updatedAt;
            set => Set(ref _updatedAt, value);
        }
        
        private string _ownerName;        
        public string OwnerName
        {
            get => _ownerName;
            set => Set(ref _ownerName, value);
        }

        #endregion

        #region MODELS Items

        /// <summary>
        /// Starts as an empty collection, so entries can be added at once. Assigning a new
        /// collection raises PropertyChanged for Items. Adding to the existing one raises only that
        /// collection's own change events.
        /// </summary>
        private ObservableCollection<CollectionModelItem> _items = new();        
        public ObservableCollection<CollectionModelItem> Items
        {
            get => _items;
            set => Set(ref _items, value);
        }

        #endregion

        #region ToolTip/Items HOVERED

        private bool _isActive;        
        public bool IsActive
        {
            get => _isActive;
            set => Set(ref _isActive, value);
        }

        private bool _isVisible;        
        public bool IsVisible
        {
            get => _isVisible;
            set => Set(ref _isVisible, value);
        }

        private bool _isSelected;        
        public bool IsSelected
        {
            get => _isSelected;
            set => Set(ref _isSelected, value);
        }

        private bool _isExpanded;        
        public bool IsExpanded
        {
            get => _isExpanded;
            set => Set(ref _isExpanded, value);
        }

        private bool _isCanBeActivated;        
        public bool IsCanBeActivated
        {
            get => _isCanBeActivated;
            set => Set(ref _isCanBeActivated, value);
        }

        private bool _isAnimateExecuting;
        public bool IsAnimateExecuting
        {
            get => _isAnimateExecuting;
            set
            {
                // The delay starts only when Set reports a real change to true. Example: set true
                // at 0 s and the continuation assigns false at about 1 s; that false passes Set
                // but starts no new delay. Setting true while the flag is already true changes
                // nothing, so the first delay still clears it on time. If the flag goes false and
                // then true again within the second, the earlier continuation still clears it. The
                // task is handed to FireAndForgetSafeAsync without being awaited, so the setter
                // returns at once.
                if (Set(ref _isAnimateExecuting, value))
                {
                    if (value == true)
                    {
                        Task.Delay(TimeSpan.FromSeconds(1))
                            .ContinueWith(_ => IsAnimateExecuting = false)
                            .FireAndForgetSafeAsync();
                    }
                }
            }
        }

        private bool _isLongAnimateExecuting;
        public bool IsLongAnimateExecuting
        {
            get => _isLongAnimateExecuting;
            set
            {
                // Same pattern as IsAnimateExecuting with a three-second delay. Setting true while
                // the flag is already true does not restart the delay.
                if (Set(ref _isLongAnimateExecuting, value))
                {
                    if (value == true)
                    {
                        Task.Delay(TimeSpan.FromSeconds(3))
                            .ContinueWith(_ => IsLongAnimateExecuting = false)
                            .FireAndForgetSafeAsync();
                    }
                }
            }
        }

        private string _listToolTip;                
        public string ListToolTip
        {
            get => _listToolTip;
            set => Set(ref _listToolTip, value);
        }

        private string _translatedName;                
        public string TranslatedName
        {
            get => _translatedName;
            set => Set(ref _translatedName, value);
        }

        #endregion

        #region Collections

        /// <summary>
        /// Unlike CategoryItem.Parent, this parent link raises PropertyChanged when reassigned.
        /// </summary>
        private CollectionItem _parent;        
        public CollectionItem Parent
        {
            get => _parent;
            set => Set(ref _parent, value);
        }

        private bool _isMenuCollectionOpened;
        public bool IsMenuCollectionOpened
        {
            get => _isMenuCollectionOpened;
            set => Set(ref _isMenuCollectionOpened, value);
        }

        /// <summary>
        /// Empty by default. Adding a child here does not set that child's Parent.
        /// </summary>
        private ObservableCollection<CollectionItem> _collections = new();
        public ObservableCollection<CollectionItem> Collections
        {
            get => _collections;
            set => Set(ref _collections, value);
        }

        #endregion

        #region Commands

        /// <summary>
        /// Assigned from outside. This class neither creates nor invokes these commands, so they
        /// stay null until a caller sets them.
        /// </summary>
        public System.Windows.Input.ICommand AddItemCommand { get; set; }
        public System.Windows.Input.ICommand RemoveItemCommand { get; set; }

        #endregion

    }
}
