using System;
using Bugsnag;
using Melranex.Logging;
using Melranex.Logging.Abstractions;
using UpdaterWindowsService.Diagnostics;
using UpdaterWindowsService.Interfaces.CrashReporting;

namespace UpdaterWindowsService.CrashReporting
{
    public interface ICrashReporterClient
    {
        void Notify(Exception exception, string? productName);
    }

    /// <summary>Reports an exception with secrets taken out of its message, only while the products consent to diagnostics.</summary>
    public class CrashReporter(ICrashReporterClient client, IExceptionMessageSanitizer sanitizer, IDiagnosticsState diagnosticsState) : ICrashReporter
    {
        private static readonly ILog Logger = LogProvider.GetCurrentClassLogger();

        public void ReportException(Exception exception, string? productName = null)
        {
            if (!diagnosticsState.DiagnosticsEnabled)
            {
                return;
            }

            try
            {
                sanitizer.Sanitize(exception);
                client.Notify(exception, productName);
            }
            catch (Exception e)
            {
                Logger.Error("Failed to report an exception", e);
            }
        }
    }

    /// <summary>Sends reports to Bugsnag with the key in MELRANEX_UPDATER_BUGSNAG_KEY; without a key nothing is sent.</summary>
    public class BugsnagReporterClient : ICrashReporterClient
    {
        private readonly Client? _client = Environment.GetEnvironmentVariable("MELRANEX_UPDATER_BUGSNAG_KEY") is { Length: > 0 } key
            ? new Client(new Bugsnag.Configuration(key))
            : null;

        public void Notify(Exception exception, string? productName) =>
            _client?.Notify(exception, report => report.Event.Metadata.Add("product", productName ?? string.Empty));
    }
}
