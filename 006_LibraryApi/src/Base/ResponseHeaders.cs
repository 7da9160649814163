namespace Library.Api.Base
{
	// ReSharper disable once InconsistentNaming
	public static class ResponseHeaders
	{
		/// <summary>
		/// A lookup built with ToLookup compares names case-sensitively, so this key must match the
		/// server's casing.
		/// </summary>
		public const string ContentType = "Content-Type";
	}
}
