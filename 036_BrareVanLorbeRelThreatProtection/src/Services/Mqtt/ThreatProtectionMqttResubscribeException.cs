/*
 * Wraps a failed Threat Protection MQTT resubscribe; the constructor tags the exception with the
 * feature-tp label for error reporting.
 */
using System;
using BrareVan.ErrorDrain.Types;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.Mqtt;

public sealed class ThreatProtectionMqttResubscribeException
    : Exception
{
    public ThreatProtectionMqttResubscribeException(
        string message,
        Exception innerException)
        : base(message, innerException)
    {
        _ = this.TryAddFeature(_ => "feature-tp");
    }
}
