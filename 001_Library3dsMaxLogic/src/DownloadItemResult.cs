/*
 * Outcome of DownloadItemService.DownloadAsync for a batch of item ids.
 */
namespace Library._3dsMax.Logic
{
	public enum DownloadItemResult
	{
		Success,
		AnyFail,
		BeginDownloadingError
	}
}
