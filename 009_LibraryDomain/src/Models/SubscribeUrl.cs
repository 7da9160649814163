/*
 * Holds two flags and a return URL string, with no logic of its own.
 */
namespace Library.Domain.Models
{
	public class SubscribeUrl
	{
		public bool Paid { get; set; }
		public bool IsFirst { get; set; }
		public string ReturnUrl { get; set; }
	}
}
