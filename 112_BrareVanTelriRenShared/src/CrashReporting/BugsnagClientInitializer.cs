/*
 * Builds the Bugsnag client with AutoNotify off, so only explicit Notify calls send reports. It
 * also registers a hook that, before each report goes out, removes the device hostname and runs
 * the payload sanitizer.
 */
using Bugsnag;
using Bugsnag.Payload;
using Microsoft.Extensions.Logging;
using BrareVan.Liberation.Configuration;

namespace BrareVan.TelriRen.Shared.CrashReporting
{
    public class BugsnagClientInitializer : IBugsnagClientInitializer
    {
        private const string ApiKey = "YOUR_BUGSNAG_API_KEY";
        
        public Client Initialize(IBugsnagPayloadSanitizer payloadSanitizer, ILogger logger)
        {
            // Stays null if construction or hook registration throws; the failure is only logged,
            // so the caller receives null.
            Client bugsnagClient = null;
            try
            {
                bugsnagClient = new Client(new Configuration
                {
                    ApiKey = ApiKey,
                    AppVersion = SandboxAssembliesCache.EntryAssemblyVersion(),
                    AutoNotify = false
                });
                bugsnagClient.BeforeNotify(report =>
                {
                    report.Event.Device.Remove("hostname");
                    payloadSanitizer.SanitizeBugsnagPayloadReport(report);
                });
            }
            catch
            {
                logger.LogError("Failed to initialize Bugsnag client");
            }
            
            return bugsnagClient;
        }
    }
}
