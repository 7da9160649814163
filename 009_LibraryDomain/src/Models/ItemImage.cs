/*
 * Holds one image of an item for binding: an id, full and small image references, a label, a
 * selection flag, and two ordering fields. Each value raises PropertyChanged through MvvmLight's
 * Set when it changes.
 */
using GalaSoft.MvvmLight;
using System;

namespace Library.Domain.Models
{
    public class ItemImage : ObservableObject
    {
        private int _id;
		public int Id
		{
			get => _id;
			set => Set(ref _id, value);
		}

		/// <summary>
		/// Sort here and Index below are separate fields. Nothing links them, so each must be set
		/// on its own.
		/// </summary>
		private int _sort;
		public int Sort
		{
			get => _sort;
			set => Set(ref _sort, value);
		}

		private string _image;		
		public string Image
		{
			get => _image;
			set => Set(ref _image, value);
		}
			
		private string _smallImage;		
		public string SmallImage
		{
			get => _smallImage;
			set => Set(ref _smallImage, value);
        }

        private int _index;        
        public int Index
        {
            get => _index;
            set => Set(ref _index, value);
        }

        private string _label;        
        public string Label
        {
            get => _label;
            set => Set(ref _label, value);
        }

        private bool _isSelected;        
        public bool IsSelected
        {
            get => _isSelected;
            set => Set(ref _isSelected, value);
        }

    }
}
