namespace BrareVan.LorbeRel.Mqtt.Contracts;

/// <summary>
/// Defines the connection to a MQTT Broker.
/// </summary>
public class MqttOptions
{
    /// <summary>
    /// Get or sets whether error reporting is enabled for errors that may or may not continuously occur,
    /// such as an inability to publish a message, or an inability to send a ping request.
    /// The default value is true.
    /// </summary>
    public bool IsErrorReportingEnabled { get; set; } = true;

    /// <summary>
    /// Get or sets an integer value that defines the number of occurrences of a non-fatal error
    /// to occur before reporting it. The default value is 20.
    /// </summary>
    public int ErrorReportingThreshold { get; set; } = 20;

    /// <summary>
    /// Maximum number of reconnection attempts before the client gives up and pauses automatic reconnection.
    /// Must be at least 1 and bounded to a reasonably small value so that the non-wrapping backoff counter cannot overflow.
    /// </summary>
    public int MaxConnectionRetries { get; set; } = 10;

    /// <summary>
    /// How long the client waits for the network adapter to recover after an unexpected disconnect
    /// before deciding whether to reconnect or pause.
    /// </summary>
    public int ConnectionWaitTimeoutSeconds { get; set; } = 60;

    /// <summary>
    /// Maximum time a single reconnect attempt is allowed to run end-to-end before it is cancelled.
    /// </summary>
    public int ReconnectTimeoutSeconds { get; set; } = 60;
}
