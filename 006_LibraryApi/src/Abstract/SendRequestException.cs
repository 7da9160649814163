using System;
using System.Linq;
using System.Net;

namespace Library.Api.Abstract
{
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Usage", "CA1032:Implement standard exception constructors")]
	public class SendRequestException<TData> : SendRequestException
	{
		/// <summary>
		/// The error body deserialised as TData, or default when that produced nothing.
		/// </summary>
		public TData Data { get; }

		public SendRequestException(Uri uri, string content, HttpStatusCode statusCode, ILookup<string, string> headers, TData data, Exception innerException)
			: base(uri, content, statusCode, headers, innerException)
		{
			Data = data;
		}
	}
}
