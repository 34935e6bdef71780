using System.Diagnostics.CodeAnalysis;

namespace BrareVan.LorbeRel.Mqtt.Contracts;

/// <summary>
/// Represents an MQTT message with topic and payload.
/// This is an immutable struct that can be safely shared across threads.
/// </summary>
[ExcludeFromCodeCoverage]
public readonly record struct MqttMessage(string Topic, string Payload);
