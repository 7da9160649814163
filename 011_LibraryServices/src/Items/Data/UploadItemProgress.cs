/*
 * Plain data class with three boolean flags, each false until set; it holds no logic.
 */
using Newtonsoft.Json;

namespace Library.Services.Items.Data
{
	public class UploadItemProgress
	{
		public bool IsItemUpload { get; set; }

		public bool IsItemSent { get; set; }

		public bool IsItemDataSent { get; set; }
	}
}
