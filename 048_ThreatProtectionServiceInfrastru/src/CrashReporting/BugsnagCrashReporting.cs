/*
 * Reports exceptions to Bugsnag through one client that the constructor builds by calling
 * RegisterClient. RegisterClient builds the configuration from constant resources and adds two
 * before-notify callbacks: stack trace replacement, then device data. It also forwards unobserved
 * task exceptions and app-domain unhandled exceptions into SendException. SendException picks the
 * handled state from its flag and fills in metadata and the user id through AddMetadata on each
 * report.
 */
using Bugsnag;
using Bugsnag.Payload;
using Exception = System.Exception;
using BrareVan.FendaTo.Core;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ThreatProtectionService.Core.Resources;
using ThreatProtectionService.Infrastructure.Interfaces;

namespace ThreatProtectionService.Infrastructure.CrashReporting;

public class BugsnagCrashReporting : IBugsnagCrashReporting
{
    private Client? _client;

    public BugsnagCrashReporting()
    {
        RegisterClient(true);
    }

    public void SendException(Exception exceptionToSend, string additionalInfoCategory,
        Dictionary<string, object> additionalInfo, bool markExceptionAsHandled = true)
    {
        // If the client has not been created yet, the null-conditional call sends nothing.
        _client?.Notify(exceptionToSend, markExceptionAsHandled ? HandledState.ForHandledException() : HandledState.ForUnhandledException(),
            (report) =>
            {
                AddMetadata(report, additionalInfoCategory, additionalInfo);
            });
    }

    public void RegisterClient(bool catchUnhandledExceptionsManually)
    {
        var configuraton = new Configuration
        {
            ApiKey = ConstResources.BugsnagApiKey,
            AppVersion = BrareVan.Liberation.Configuration.SandboxAssembliesCache.EntryAssemblyVersion(),
            Endpoint = new Uri(ConstResources.BugsnagEndpoint),
            SessionEndpoint = new Uri(ConstResources.BugsnagSessionEndpoint),
        };

        _client = new Client(configuraton);
        _client.BeforeNotify(StackTraceReplacer.Middleware);
        _client.BeforeNotify(DeviceMiddleware);

        // Each call subscribes a new handler, so every extra call to RegisterClient after the
        // constructor's call makes the same event reach SendException once more.
        TaskScheduler.UnobservedTaskException += (s, e) =>
        {
            SendException(e.Exception, "UnobservedTaskException", new Dictionary<string, object>(), true);
        };

        AppDomain.CurrentDomain.UnhandledException += (s, e) =>
        {
            // Domain-level crashes are marked unhandled. The cast expects ExceptionObject to be an
            // Exception.
            SendException((Exception)e.ExceptionObject, "UnhandledDomainException", new Dictionary<string, object>(),
                false);
        };
    }

    /// <summary>
    /// Replaces the hostname with a device fingerprint. If fingerprinting throws, it uses
    /// Guid.Empty so the report still goes out without the hostname.
    /// </summary>
    public static void DeviceMiddleware(Report report)
    {
        try
        {
            report.Event.Device.Add("deviceId", DevicePropertiesGetter.DeviceFingerPrint());
            report.Event.Device.Remove("hostname");
        }
        catch
        {
            report.Event.Device.Add("deviceId", Guid.Empty);
            report.Event.Device.Remove("hostname");
        }
    }

    private void AddMetadata(Report report, string additionalInfoCategory, Dictionary<string, object> additionalInfo)
    {
        if (!string.IsNullOrEmpty(additionalInfoCategory))
        {
            // Only the given category is set. An empty or null category instead clears all
            // metadata, and additionalInfo is not attached.
            report.Event.Metadata[additionalInfoCategory] = additionalInfo;
        }
        else
        {
            report.Event.Metadata.Clear();
        }
        
        // Creates a user if the report has none, so setting Id cannot hit a null. The fingerprint
        // call here has no fallback, unlike in DeviceMiddleware.
        report.Event.User ??= new User();
        report.Event.User.Id = DevicePropertiesGetter.DeviceFingerPrint();
    }
}
