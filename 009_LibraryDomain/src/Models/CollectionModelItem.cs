/*
 * Pairs a ModelItem with a timestamp of its own. Both raise PropertyChanged through MvvmLight's
 * Set when they change.
 */
using GalaSoft.MvvmLight;
using System;

namespace Library.Domain.Models
{
    public class CollectionModelItem : ObservableObject        
    {
		private ModelItem _item;
		public ModelItem Item
		{
			get => _item;
			set => Set(ref _item, value);
		}			

		private DateTime _createdAt;		
		public DateTime CreatedAt
		{
			get => _createdAt;
			set => Set(ref _createdAt, value);
		}			
	}
}
