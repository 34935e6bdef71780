namespace ThreatProtectionService.Domain.Services.WebProtection.Exceptions;

/// <summary>
/// Web protection was stopped or shut down while it was starting.
/// </summary>
public class WebProtectionStartCanceledException(string message, Exception? inner = null) : OperationCanceledException(message, inner);
