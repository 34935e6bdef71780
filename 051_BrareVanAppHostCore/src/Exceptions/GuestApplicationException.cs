namespace BrareVan.AppHost.Core.Exceptions;

/// <summary>
/// The hosted application does not fit the way it asked to be run.
/// </summary>
internal class GuestApplicationException(string message) : Exception(message);
