using System;

namespace BrareVan.LorbeRel.Mqtt.Contracts;
/// <summary>
/// Connection input for one broker session; credentials are init-only, so new credentials mean a
/// new instance.
/// </summary>
public class MqttConnectionParameters
{
    /// <summary>
    /// Settable, unlike the credentials, so the endpoint can change on an existing instance.
    /// </summary>
    public required Uri Endpoint { get; set; }
    /// <summary>
    /// Username for the MQTT connection.
    /// If empty, authentication via username is not used.
    /// </summary>
    public required string UserName { get; init; }
    /// <summary>
    /// Password for the MQTT connection.
    /// If empty, authentication via password is not used.
    /// </summary>
    public required string Password { get; init; }
    public required string AppUserId { get; init; }
    /// <summary>
    /// IssuedAt and ExpiresAt default to DateTimeOffset.MinValue when not set.
    /// </summary>
    public DateTimeOffset IssuedAt { get; init; }
    public DateTimeOffset ExpiresAt { get; init; }
}
