/*
 * Logs MQTT errors and forwards them to crash reporting wrapped in an MqttClientException, subject
 * to remote and feature configuration. Connection errors reach the reporting step only once the
 * failed-attempt count hits a remotely configured threshold, while other errors go there directly.
 * The reporting step itself is skipped when the feature flag is off.
 */
using System;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Shared;
using Microsoft.Extensions.Options;

namespace BrareVan.LorbeRel.Security.Mqtt;

internal class MqttErrorHandler : IMqttErrorHandler
{
    private readonly ICrashReporting _crashReporting;
    private readonly IOptionsMonitor<LorbeRelFeatureConfig> _featureConfig;
    private readonly IOptionsMonitor<RemoteConfigDto> _remoteConfig;
    private readonly MqttLogger _logger;

    public MqttErrorHandler(
        ICrashReporting crashReporting,
        IOptionsMonitor<LorbeRelFeatureConfig> featureConfig,
        IOptionsMonitor<RemoteConfigDto> remoteConfig,
        MqttLogger logger)
    {
        _crashReporting = crashReporting;
        _featureConfig = featureConfig;
        _remoteConfig = remoteConfig;
        _logger = logger;
    }

    public void HandleConnectionError(
        Exception exception,
        int numberOfFailedAttempts,
        string message,
        params object[] parameters)
    {
        _logger.LogError(exception, message, parameters);
        // CurrentValue is read on each call, so threshold changes apply at once; with a threshold
        // of 3, attempts 1 and 2 are only logged and attempt 3 onward is reported.
        if (numberOfFailedAttempts < _remoteConfig.CurrentValue.MqttErrorReportingThresholdCount)
        {
            return;
        }

        _logger.LogWarning($"Connection failure threshold reached.");

        ReportException(exception, message, parameters);
    }

    public void HandleError(Exception exception, string message, params object[] parameters)
    {
        _logger.LogError(exception, message, parameters);
        ReportException(exception, message, parameters);
    }

    private void ReportException(Exception exception, string message, params object[] parameters)
    {
        if (_featureConfig.CurrentValue.IsMqttErrorReportingEnabled is false)
        {
            return;
        }

        // The message is placed before the parameters so it fills the {message} placeholder.
        _logger.LogWarning("Reporting MQTT error: {message}", [message, .. parameters]);
        _crashReporting.SendException(new MqttClientException(message, exception)).SafeIgnore();
    }
}
