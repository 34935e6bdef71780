using System.Collections.Generic;
using Bugsnag.Payload;

namespace BrareVan.TelriRen.Shared.CrashReporting;

public interface IBugsnagPayloadSanitizer
{
    void SanitizeBugsnagPayloadReport(Report report);

    void SanitizeCollection(Dictionary<string, object> collection);
}
