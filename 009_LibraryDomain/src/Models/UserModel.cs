using GalaSoft.MvvmLight;
using System;

namespace Library.Domain.Models
{
	/// <summary>
	/// Класс модели объекта пользователя
	/// </summary>
	public class UserModel : ObservableObject
	{
		/// <summary>
		/// The URL fields are stored as given; nothing here checks that they are well-formed, and
		/// null is kept as null.
		/// </summary>
		private string _id;
		private string _name;
		private string _publicName;
		private string _publicAddress;
		private string _publicStatus;
		private string _iconAvatarUrl;
		private string _smallAvatarUrl;
		private string _largeAvatarUrl;
		private string _coverUrl;
		/// <summary>
		/// Until it is set, this holds DateTime.MinValue. DateTime equality compares ticks only, so
		/// setting the same instant with a different Kind raises no PropertyChanged and keeps the
		/// old Kind.
		/// </summary>
		private DateTime _createdAt;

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
		/// Gets or sets the public name
		/// </summary>
		public string PublicName
		{
			get { return _publicName; }
			set { Set(ref _publicName, value, nameof(PublicName)); }
		}

		/// <summary>
		/// Gets or sets the public address
		/// </summary>
		public string PublicAddress
		{
			get { return _publicAddress; }
			set { Set(ref _publicAddress, value, nameof(PublicAddress)); }
		}

		/// <summary>
		/// Gets or sets the public status
		/// </summary>
		public string PublicStatus
		{
			get { return _publicStatus; }
			set { Set(ref _publicStatus, value, nameof(PublicStatus)); }
		}

		/// <summary>
		/// Gets or sets the icon avatar url
		/// </summary>
		public string IconAvatarUrl
		{
			get { return _iconAvatarUrl; }
			set { Set(ref _iconAvatarUrl, value, nameof(IconAvatarUrl)); }
		}

		/// <summary>
		/// Gets or sets the small avatar url
		/// </summary>
		public string SmallAvatarUrl
		{
			get { return _smallAvatarUrl; }
			set { Set(ref _smallAvatarUrl, value, nameof(SmallAvatarUrl)); }
		}

		/// <summary>
		/// Gets or sets the large avatar url
		/// </summary>
		public string LargeAvatarUrl
		{
			get { return _largeAvatarUrl; }
			set { Set(ref _largeAvatarUrl, value, nameof(LargeAvatarUrl)); }
		}

		/// <summary>
		/// Gets or sets the cover url
		/// </summary>
		public string CoverUrl
		{
			get { return _coverUrl; }
			set { Set(ref _coverUrl, value, nameof(CoverUrl)); }
		}

		/// <summary>
		/// Gets or sets the created at
		/// </summary>
		public DateTime CreatedAt
		{
			get { return _createdAt; }
			set { Set(ref _createdAt, value, nameof(CreatedAt)); }
		}
	}
}
