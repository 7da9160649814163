using GalaSoft.MvvmLight;

namespace Library.Domain.Models
{
	/// <summary>
	/// Класс модели объекта производителя
	/// </summary>
	public class VendorItem : ObservableObject
	{
		/// <summary>
		/// One instance can be referenced by many ModelItem.Vendor properties. Changes made here
		/// notify this object's listeners but never raise ModelItem's Vendor notification.
		/// </summary>
		private int _id;
		private string _name;
		private string _englishName;
		private string _url;
		private int _touches;

		#region Properties

		/// <summary>
		/// Gets or sets the id
		/// </summary>
		public int Id
		{
			get { return _id; }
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
		/// Gets or sets the EnglishName
		/// </summary>
		public string EnglishName
		{
			get { return _englishName; }
			set { Set(ref _englishName, value, nameof(EnglishName)); }
		}

		/// <summary>
		/// Gets or sets the url
		/// </summary>
		public string Url
		{
			get { return _url; }
			set { Set(ref _url, value, nameof(Url)); }
		}

		/// <summary>
		/// Gets or sets the Touches
		/// </summary>
		public int Touches
		{
			get { return _touches; }
			set { Set(ref _touches, value, nameof(Touches)); }
		}

		#endregion
	}
}
