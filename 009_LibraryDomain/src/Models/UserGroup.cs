using GalaSoft.MvvmLight;

namespace Library.Domain.Models
{
	/// <summary>
	/// Класс модели объекта группы доступа
	/// </summary>
	public class UserGroup : ObservableObject
	{
		/// <summary>
		/// Set notifies only when a value actually differs, so assigning the same Id, Name or
		/// IsActive again raises no PropertyChanged.
		/// </summary>
		private int _id;
		private string _name;
		private bool _isActive;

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
		/// Gets or sets the flag IsActive
		/// </summary>
		public bool IsActive
		{
			get { return _isActive; }
			set { Set(ref _isActive, value, nameof(IsActive)); }
		}
	}
}
