/*
 * Holds one node of a category tree for data binding. Each numbered property stores its value
 * through MvvmLight's Set, which raises PropertyChanged only when the new value differs from the
 * old one. Parent and Categories are plain auto-properties, so replacing them raises nothing.
 * Categories starts as an empty collection, so children can be added at once. IsExpanded depends
 * on that collection and will not turn on for a node with no children.
 */
using GalaSoft.MvvmLight;
using System.Collections.ObjectModel;
using System.Linq;

namespace Library.Domain.Models
{
	public class CategoryItem : ObservableObject
	{
		// Общие признаки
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

		private string _englishName;		
		public string EnglishName
		{
			get => _englishName;
			set => Set(ref _englishName, value);
		}

		private int? _categoryId;		
		public int? CategoryId
		{
			get => _categoryId;
			set => Set(ref _categoryId, value);
		}
			
		private int? _userIndex;		
		public int? UserIndex
		{
			get => _userIndex;
			set => Set(ref _userIndex, value);
		}

		private ItemImage _mainImage;		
		public ItemImage MainImage
		{
			get => _mainImage;
			set => Set(ref _mainImage, value);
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
			set
			{
				// A true value is dropped without a notification when Categories is null or empty,
				// because `?.Any() != true` treats null as having no children. A false value
				// always goes through.
				if (value == true && Categories?.Any() != true)
					return;

				Set(ref _isExpanded, value);
			}
		}

		private bool _isVisible;		
		public bool IsVisible
		{
			get => _isVisible;
			set => Set(ref _isVisible, value);
		}


		#region VTOROSTEPENNIE VEIWMODELI
		/// <summary>
		/// Родительская категория
		/// </summary>		
		public CategoryItem Parent { get; set; }


		/// <summary>
		/// Вложенные категории
		/// </summary>		
		public ObservableCollection<CategoryItem> Categories { get; set; } = new ObservableCollection<CategoryItem>();
        private bool _isHasFilteredItems;

        public bool IsHasFilteredItems
        {
            get => _isHasFilteredItems;
            set => Set(ref _isHasFilteredItems, value);
        }
         
        #endregion

    }
}
