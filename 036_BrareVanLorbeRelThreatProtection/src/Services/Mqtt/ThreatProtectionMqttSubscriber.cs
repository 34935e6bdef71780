/*
 * Listens through a weak-event subscription for changes to ThreatProtectionState only. The handler
 * reads the current state again and, for the two states named in the summary, starts a subscribe
 * call without waiting for it. If that call fails, the error is wrapped in
 * ThreatProtectionMqttResubscribeException and reported through the logger instead of being
 * thrown. Dispose removes the handler.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.ErrorDrain.Types;
using BrareVan.Infrastructure.Logging.Extensions;
using JetBrains.Annotations;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Mqtt.Contracts;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateRegistry;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.Mqtt;

/// <summary>
/// Resubscribes to MQTT topics when the Threat Protection state changes to NotSet or NwOnly
/// </summary>
internal sealed class ThreatProtectionMqttSubscriber
    : IDisposable
{
    private readonly ThreatProtectionFeatureStates _threatProtectionFeatureStates;
    private readonly IMqttClient _mqttClient;
    private readonly ILogger<ThreatProtectionMqttSubscriber> _logger;

    public ThreatProtectionMqttSubscriber(
        ThreatProtectionFeatureStates threatProtectionFeatureStates,
        IMqttClient mqttClient,
        ILogger<ThreatProtectionMqttSubscriber> logger)
    {
        _threatProtectionFeatureStates = threatProtectionFeatureStates;
        _mqttClient = mqttClient;
        _logger = logger;

        // Only changes to ThreatProtectionState reach the handler, because other property changes
        // are filtered out by name.
        PropertyChangedEventManager.AddHandler(
            source: _threatProtectionFeatureStates,
            handler: HandleThreatProtectionStateChanged,
            propertyName: nameof(ThreatProtectionFeatureStates.ThreatProtectionState));
    }

    private void HandleThreatProtectionStateChanged(
        [UsedImplicitly] object? sender,
        [UsedImplicitly] PropertyChangedEventArgs e)
    {
        // The state is read from the states object, not from the event args, and any state other
        // than the two listed is ignored.
        if (_threatProtectionFeatureStates.ThreatProtectionState is not (global::ThreatProtection.Contracts.TpFeatureRunState.NotSet or global::ThreatProtection.Contracts.TpFeatureRunState.NwOnly))
        {
            return;
        }

        _logger.LogInformation("'{PropertyName}' changed to '{State}'. Resubscribing to MQTT",
            nameof(ThreatProtectionFeatureStates.ThreatProtectionState),
            _threatProtectionFeatureStates.ThreatProtectionState);

        // The task is not awaited, so the property-change notification returns at once while the
        // subscribe call goes on.
        Resubscribe().SafeIgnore(_logger);
    }

    private async Task Resubscribe()
    {
        try
        {
            // No cancellation token is passed, so the subscribe call cannot be cancelled from
            // here.
            await _mqttClient.Subscribe(CancellationToken.None).ConfigureAwait(false);
        }
        catch (Exception exception)
        {
            // The original exception becomes the inner exception, so its details are kept in the
            // report.
            _logger.LogErrorReport(
                new ThreatProtectionMqttResubscribeException("MQTT resubscribe failed.", exception).StampStackTrace(),
                "Failed to resubscribe MQTT");
        }
    }

    public void Dispose()
    {
        PropertyChangedEventManager.RemoveHandler(
            source: _threatProtectionFeatureStates,
            handler: HandleThreatProtectionStateChanged,
            propertyName: nameof(ThreatProtectionFeatureStates.ThreatProtectionState));
    }
}
