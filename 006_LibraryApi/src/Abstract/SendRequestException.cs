/*
 * Exceptions that carry the URI, raw body, status code and headers of a failed request. The
 * generic subclass also holds whatever data was deserialized from the failed response, which
 * ApiBase fills from response.Data.
 */
using System;
using System.Linq;
using System.Net;

namespace Library.Api.Abstract
{
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Usage", "CA1032:Implement standard exception constructors")]
	public class SendRequestException : Exception
	{
		public Uri Uri { get; }
		public string Content { get; }
		public HttpStatusCode StatusCode { get; }
		public ILookup<string, string> Headers { get; }

		public SendRequestException(Uri uri, string content, HttpStatusCode statusCode, ILookup<string, string> headers, Exception innerException)
			: base($"Send request failed. Url: {uri}, StatusCode: {statusCode}", innerException)
		{
			Uri = uri;
			Content = content;
			StatusCode = statusCode;
			Headers = headers;
		}
	}

	[System.Diagnostics.CodeAnalysis.SuppressMessage("Usage", "CA1032:Implement standard exception constructors")]
	public class SendRequestException<TData> : SendRequestException
	{
		public TData Data { get; }

		public SendRequestException(Uri uri, string content, HttpStatusCode statusCode, ILookup<string, string> headers, TData data, Exception innerException)
			: base(uri, content, statusCode, headers, innerException)
		{
			Data = data;
		}
	}
}
