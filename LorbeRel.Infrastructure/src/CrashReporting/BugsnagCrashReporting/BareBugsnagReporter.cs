using BrareVan.Liberation.Configuration;
using Bugsnag;
using Microsoft.Extensions.Logging;

namespace LorbeRel.Infrastructure.CrashReporting.BugsnagCrashReporting;

/// <summary>
/// Sends reports through a Bugsnag client. Without an API key no client is made and reports are
/// only logged.
/// </summary>
public class BareBugsnagReporter : IBareBugsnagReporter
{
    private readonly Client? _client;
    private readonly ILogger<BareBugsnagReporter> _logger;

    public BareBugsnagReporter(string apiKey, ISandboxAssembliesCacheProvider assembliesCacheProvider,
        ILogger<BareBugsnagReporter> logger)
    {
        _logger = logger;
        if (!string.IsNullOrEmpty(apiKey))
        {
            _client = new Client(new Configuration(apiKey) { AppVersion = assembliesCacheProvider.EntryAssemblyVersion() });
        }
    }

    public void Notify(Exception exception, string category, Dictionary<string, object> metadata)
    {
        if (_client is null)
        {
            _logger.LogWarning(exception, "Crash report not sent (no API key): {Category}", category);
            return;
        }

        _client.Notify(exception, report => report.Event.Metadata[category] = metadata);
    }
}
