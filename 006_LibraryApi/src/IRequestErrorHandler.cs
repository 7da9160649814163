/*
 * Receives each failed request from ApiBase before it is thrown, and exposes an event for
 * unauthorized errors.
 */
using System;
using Library.Api.Abstract;

namespace Library.Api
{
	public interface IRequestErrorHandler
	{
		event EventHandler OnUnauthorizedError;
		void Handle(SendRequestException exception);
	}
}
