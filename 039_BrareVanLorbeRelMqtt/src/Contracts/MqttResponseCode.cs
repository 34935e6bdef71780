using BrareVan.LorbeRel.Mqtt.Contracts;

namespace BrareVan.LorbeRel.Mqtt.Contracts;

/// <summary>
/// Represents the high-level outcome of an MQTT connection attempt, as reported by <see cref="IMqttClient.Connect"/>.
/// </summary>
public enum MqttResponseCode
{
    /// <summary>
    /// The connection to the broker was established successfully.
    /// </summary>
    Success,

    /// <summary>
    /// The broker rejected the connection due to invalid authentication.
    /// </summary>
    NotAuthorized,

    /// <summary>
    /// Automatic reconnection attempts have been paused because the maximum number of failed connection attempts was reached.
    /// </summary>
    ConnectionPaused,

    /// <summary>
    /// The connection attempt failed for any other reason
    /// (e.g. network error, timeout, malformed response).
    /// </summary>
    Failure,
}
