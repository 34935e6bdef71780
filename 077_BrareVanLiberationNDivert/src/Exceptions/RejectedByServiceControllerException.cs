using System;

namespace BrareVan.Liberation.NDivert.Exceptions;

/// <summary>
/// Indicates that the service has been rejected by the service controller for some reason.
/// </summary>
public class RejectedByServiceControllerException : Exception
{
	public RejectedByServiceControllerException()
	{
	}

	public RejectedByServiceControllerException(string message) : base(message)
	{
	}

	/// <summary>
	/// Keeps the service manager's original error as InnerException, so callers can still see why
	/// the request was refused.
	/// </summary>
	public RejectedByServiceControllerException(string message, Exception innerException)
		: base(message, innerException)
	{
	}
}
