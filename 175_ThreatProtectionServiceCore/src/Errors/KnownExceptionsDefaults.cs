namespace ThreatProtectionService.Core.Errors;

/// <summary>
/// Exception type names not sent to crash reporting while remote config names none.
/// </summary>
public static class KnownExceptionsDefaults
{
    public static readonly string[] DefaultIgnoredExceptionTypes =
    [
        nameof(OperationCanceledException),
        nameof(TaskCanceledException),
        nameof(TimeoutException)
    ];
}
