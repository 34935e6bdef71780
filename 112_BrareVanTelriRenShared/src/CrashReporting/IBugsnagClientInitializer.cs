using Bugsnag;
using Microsoft.Extensions.Logging;

namespace BrareVan.TelriRen.Shared.CrashReporting;

public interface IBugsnagClientInitializer
{
    Client Initialize(IBugsnagPayloadSanitizer payloadSanitizer, ILogger logger);
}
