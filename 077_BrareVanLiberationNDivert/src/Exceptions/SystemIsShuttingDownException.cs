using System;

namespace BrareVan.Liberation.NDivert.Exceptions;

/// <summary>
/// Indicates that windows is timing out the application for following reason:
/// Event causing system shutdown initiated.
/// </summary>
internal class SystemIsShuttingDownException : NDivertException
{
	public SystemIsShuttingDownException()
	{
	}

	public SystemIsShuttingDownException(string message) : base(message)
	{
	}

	/// <summary>
	/// Wraps the error that was interrupted by the shutdown, so its cause survives when it reaches
	/// NDivertException handlers.
	/// </summary>
	public SystemIsShuttingDownException(string message, Exception innerException)
		: base(message, innerException)
	{
	}
}
