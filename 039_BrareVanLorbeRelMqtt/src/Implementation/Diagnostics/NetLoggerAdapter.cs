/*
 * Forwards MQTTnet's internal log entries to Microsoft.Extensions.Logging, emitting them only when
 * Debug logging is enabled and prefixing each message with its source.
 */
using System;
using MQTTnet.Diagnostics.Logger;
using Microsoft.Extensions.Logging;

namespace BrareVan.LorbeRel.Mqtt.Implementation.Diagnostics;

internal class NetLoggerAdapter : IMqttNetLogger
{
    private readonly ILogger<NetLoggerAdapter> _logger;

    public NetLoggerAdapter(ILogger<NetLoggerAdapter> logger)
    {
        _logger = logger;
    }

    public bool IsEnabled => _logger.IsEnabled(LogLevel.Debug);

    public void Publish(
        MqttNetLogLevel mqttLogLevel,
        string source,
        string message,
        object[] parameters,
        Exception exception)
    {
        if (!IsEnabled)
        {
            return;
        }

        // The source is prepended to both the template and the argument list, so it fills the
        // {source} placeholder before the message's own arguments. A null parameter array is
        // treated as empty.
        _logger.Log(
            MapLogLevel(mqttLogLevel),
            exception,
            "[{source}] " + message,
            [source, .. parameters ?? []]);
    }

    internal static LogLevel MapLogLevel(MqttNetLogLevel mqttLogLevel) => mqttLogLevel switch
    {
        MqttNetLogLevel.Verbose => LogLevel.Debug,
        MqttNetLogLevel.Info => LogLevel.Information,
        MqttNetLogLevel.Warning => LogLevel.Warning,
        MqttNetLogLevel.Error => LogLevel.Error,
        _ => throw new ArgumentOutOfRangeException(nameof(mqttLogLevel), mqttLogLevel, "Unknown MQTT log level"),
    };
}
