/*
 * Keeps the service's minimum log level in step with the LogLevel text of the feature
 * configuration. The constructor registers Apply through an OnChange overload that selects
 * LogLevel and keeps the returned registration, which Dispose releases. Apply parses the text and
 * changes the controller only when the result differs from its current minimum.
 */
using System;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Infrastructure.Logging;
using ThreatProtectionService.Core.Configuration;
using ThreatProtectionService.Infrastructure.Extensions;

namespace ThreatProtectionService.Logging;

internal sealed class RuntimeLogLevelController : IDisposable
{
    private readonly ILogLevelController _logLevelController;
    private readonly ILogger<RuntimeLogLevelController> _log;
    private readonly IDisposable? _logLevelOnChangeDispose;

    public RuntimeLogLevelController(
        IOptionsMonitor<ThreatProtectionFeatureConfig> featureConfig,
        ILogLevelController logLevelController,
        ILogger<RuntimeLogLevelController> log)
    {
        _logLevelController = logLevelController;
        _log = log;

        _logLevelOnChangeDispose = featureConfig.OnChange(c => c.LogLevel, Apply);
    }

    private void Apply(ThreatProtectionFeatureConfig config)
    {
        LogLevel logLevel = ServiceLogLevel.Parse(config.LogLevel);
        // Returning early when the levels are equal avoids a redundant set and a repeated
        // information log line.
        if (logLevel == _logLevelController.MinimumLevel)
        {
            return;
        }

        _logLevelController.SetMinimumLevel(logLevel);
        _log.LogInformation("Service log level set to {LogLevel}", logLevel);
    }

    public void Dispose() => _logLevelOnChangeDispose?.Dispose();
}
