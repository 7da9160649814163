/*
 * Two flags that UploadItemAsync sets in turn before each progress callback.
 */
namespace Library.Services.PersonalItems.Data
{
	public class PersonalUploadItemProgress
	{
		public bool IsItemUpload { get; set; }

		public bool IsItemSent { get; set; }
	}
}
