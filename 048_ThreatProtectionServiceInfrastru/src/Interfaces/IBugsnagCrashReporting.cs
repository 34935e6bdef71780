using System;
using System.Collections.Generic;

namespace ThreatProtectionService.Infrastructure.Interfaces;

/// <summary>
/// Contract for the Bugsnag reporter: send an exception under a named metadata category, handled by
/// default, and register the client.
/// </summary>
public interface IBugsnagCrashReporting
{
    void SendException(Exception exceptionToSend, string additionalInfoCategory, Dictionary<string, object> additionalInfo, bool markExceptionAsHandled = true);

    void RegisterClient(bool catchUnhandledExceptionsManually);
}
