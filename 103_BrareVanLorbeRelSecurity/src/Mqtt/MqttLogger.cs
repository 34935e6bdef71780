/*
 * Adapts MQTTnet's logger interface onto a Microsoft.Extensions.Logging category, mapping MQTTnet
 * levels to framework levels. The internal LogInformation, LogWarning and LogError helpers route
 * through Publish with a fixed source name, so they share its IsEnabled gate, and
 * LogInformationForReport checks the same flag.
 */
using System;
using Microsoft.Extensions.Logging;
using MQTTnet.Diagnostics.Logger;
using BrareVan.Infrastructure.Logging.Extensions;

namespace BrareVan.LorbeRel.Security.Mqtt;

internal class MqttLogger : IMqttNetLogger
{
    private readonly ILogger _logger;

    public MqttLogger(ILoggerFactory loggerFactory)
    {
        // Every entry goes to this one "MQTT" category rather than a per-type logger.
        _logger = loggerFactory.CreateLogger("MQTT");
    }

    public bool IsEnabled => false; // disable internal library logger since it presents lots of information in clear

    public void Publish(
        MqttNetLogLevel mqttLogLevel,
        string source,
        string message,
        object[] parameters,
        Exception exception)
    {
        if (IsEnabled is false)
        {
            return;
        }

        // The source is put first in both the template and the arguments so it fills the
        // "[{source}]" placeholder; a null parameter array is treated as empty.
        _logger.Log(
            MapLogLevel(mqttLogLevel),
            exception,
            "[{source}] " + message,
            [source, .. parameters ?? Array.Empty<object>()]);
    }

    internal void LogInformationForReport(string message, params object[] parameters)
    {
        if (IsEnabled is true)
        {
            _logger.LogInformationForReport(message, parameters);
        }
    }

    internal void LogInformation(string message, params object[] parameters) =>
        Publish(
            MqttNetLogLevel.Info,
            "MqttClient",
            message,
            parameters,
            null);

    internal void LogError(Exception exception, string message, params object[] parameters) =>
        Publish(
            MqttNetLogLevel.Error,
            "MqttErrorHandler",
            message,
            parameters,
            exception);

    internal void LogWarning(string message, params object[] parameters) =>
        Publish(
            MqttNetLogLevel.Warning,
            "MqttClient",
            message,
            parameters,
            null);

    /// <summary>
    /// Verbose maps to Debug; any value outside the four handled levels throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    private static LogLevel MapLogLevel(MqttNetLogLevel mqttLogLevel) => mqttLogLevel switch
    {
        MqttNetLogLevel.Verbose => LogLevel.Debug,
        MqttNetLogLevel.Info => LogLevel.Information,
        MqttNetLogLevel.Warning => LogLevel.Warning,
        MqttNetLogLevel.Error => LogLevel.Error,
        _ => throw new ArgumentOutOfRangeException(nameof(mqttLogLevel), mqttLogLevel, "Unknown MQTT log level"),
    };
}
