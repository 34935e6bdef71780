/*
 * Lets a host hold off connects and request a retry-counter reset.
 */
using System;

namespace BrareVan.LorbeRel.Mqtt.Contracts;

public interface IMqttConnectionDelayProvider
{
    bool ShouldDelay { get; }
    event Action RetryResetRequested;
}
