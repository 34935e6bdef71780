namespace BrareVan.AppHost.Core.Exceptions;

/// <summary>
/// No usable version folder under the host's root path.
/// </summary>
internal class BasePathNotFoundException(string message) : Exception(message);
