using GalaSoft.MvvmLight;

namespace Library.Domain.Models
{
	/// <summary>
	/// Класс модели объекта свойств цифрового юзера
	/// </summary>
	public class AuthorPropertiesModel : ObservableObject
	{
		/// <summary>
		/// Set notifies only on a real change, and each field is stored as given with no trimming
		/// or check on the URL format.
		/// </summary>
		private string _id;
		private string _name;
		private string _avatarUrl;

		#region Properties

		/// <summary>
		/// Gets or sets the id
		/// </summary>
		public string Id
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
		/// Gets or sets the url to avatar
		/// </summary>
		public string AvatarUrl
		{
			get { return _avatarUrl; }
			set { Set(ref _avatarUrl, value, nameof(AvatarUrl)); }
		}

		#endregion
	}
}
