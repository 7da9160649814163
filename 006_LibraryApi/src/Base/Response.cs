/*
 * Status-and-error envelope, and the generic form adds a typed Result.
 */
namespace Library.Api.Base
{
	public enum ResponseStatus
	{
		Ok = 0,
		Error = 1,
	}

	public class Response
	{
		public ResponseStatus Status { get; set; }
		public string Error { get; set; }
	}

	public class Response<T> : Response
	{
		public T Result { get; set; }
	}
}
