using System;
using System.Collections.Generic;

namespace BrareVan.TelriRen.Shared.CrashReporting;

public interface IBugsnagReporter
{
    void SendException(Exception exception, Dictionary<string, object> additionalInfo, bool markExceptionAsHandled = true);
}
