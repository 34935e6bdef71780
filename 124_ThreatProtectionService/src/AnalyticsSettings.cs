using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.FendaTo.AlriTra.Interfaces;
using BrareVan.Liberation.Configuration;
using ThreatProtection.Contracts;
using ThreatProtectionService.Core.Interfaces.Analytics;

namespace ThreatProtectionService;

/// <summary>
/// Starts the developer analytics tracker at service start, with its data below the service's protected
/// root; a failure is logged and the service goes on without analytics.
/// </summary>
public sealed class AnalyticsSettings : IAnalyticsSettings
{
    private readonly IDebuggerInit _debuggerInit;
    private readonly IOptionsMonitor<ThreatProtectionSettings> _settings;
    private readonly ILogger<AnalyticsSettings> _logger;

    public AnalyticsSettings(IDebuggerInit debuggerInit, IOptionsMonitor<ThreatProtectionSettings> settings,
        ILogger<AnalyticsSettings> logger)
    {
        _debuggerInit = debuggerInit;
        _settings = settings;
        _logger = logger;
    }

    public async Task Init()
    {
        var result = await _debuggerInit.Init(Path.Combine(ApplicationPaths.ThreatProtectionFolderPath, "analytics"),
            _settings.CurrentValue.IsProd, CancellationToken.None);
        _logger.LogInformation("Developer analytics init returned {Result}", result);
    }
}
