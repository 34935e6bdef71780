/*
 * Manages event triggers: InitializeTriggers sets them, EventTriggers exposes them, ReloadTriggers
 * refreshes them asynchronously, and DispatchTrigger takes a condition type.
 */
using BrareVan.BrazeWrapper.Models.Types;
using BrareVan.BrazeWrapper.Sdk.Models;

namespace BrareVan.BrazeWrapper.Sdk.Internal.Events;

internal interface IEventDispatcher
{
    public void InitializeTriggers(TriggerInformation[] triggers);
    TriggerInformation[] EventTriggers { get; }
    Task ReloadTriggers(CancellationToken ct);

    public Task DispatchTrigger(TriggerConditionType conditionType, CancellationToken ct);
}
