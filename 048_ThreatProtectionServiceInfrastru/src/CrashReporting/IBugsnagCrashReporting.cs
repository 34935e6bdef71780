/*
 * Contract for sending an exception with optional categorized extra data, marked handled by
 * default, and for registering the client.
 */
namespace ThreatProtectionService.Infrastructure.CrashReporting;

public interface IBugsnagCrashReporting
{
    void SendException(Exception exceptionToSend, string? additionalInfoCategory,
        Dictionary<string, object?>? additionalInfo, bool markExceptionAsHandled = true);

    void RegisterClient(bool catchUnhandledExceptionsManually);
}
