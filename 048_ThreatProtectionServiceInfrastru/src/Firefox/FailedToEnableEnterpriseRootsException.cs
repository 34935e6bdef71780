namespace ThreatProtectionService.Infrastructure.Firefox;

/// <summary>
/// Some Firefox profiles could not be told to trust the Windows root store.
/// </summary>
public class FailedToEnableEnterpriseRootsException(string message, Exception? inner) : Exception(message, inner);
