/*
 * Declares the threat protection message types: popup requests that carry a referrer, availability
 * and sync signals, a count notification, a popup close with an ID, and two records for a
 * quarantine choice and a Firefox restart. The types implement different marker interfaces: the
 * aliased in-process IBaseEvent, IEvent, IUiEvent, or the Core messaging IBaseEvent.
 */
using LorbeRel.Core.Interfaces.Messaging;
using IBaseEvent = BrareVan.Communication.InProcess.IBaseEvent;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Messages;

using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using BrareVan.LorbeRel.ThreatProtection.UI.Models;

/// <summary>
/// Each of the four popup structs keeps its referrer in a get-only property that the primary
/// constructor sets.
/// </summary>
public struct ShowAdPopup(Referrer referrer) : IBaseEvent
{
    public Referrer Referrer { get; } = referrer;
}

public struct ShowMaliciousPopup(Referrer referrer) : IBaseEvent
{
    public Referrer Referrer { get; } = referrer;
}

public struct ShowScamAndFraudPopup(Referrer referrer) : IBaseEvent
{
    public Referrer Referrer { get; } = referrer;
}

public struct ShowTrackersPopup(Referrer referrer) : IBaseEvent
{
    public Referrer Referrer { get; } = referrer;
}

public sealed class ThreatProtectionAvailabilityChanged : IBaseEvent { }

/// <summary>
/// Caller records which trigger asked for the feature states to be synced, and it cannot change
/// after construction.
/// </summary>
public sealed class ThreatProtectionSyncFeatureStates(ThreatProtectionFeatureTrigger caller) : IEvent
{
    public ThreatProtectionFeatureTrigger Caller { get; } = caller;
}

public sealed class ThreatProtectionSynchronizationRequested : IEvent { }

/// <summary>
/// Declared without a body or any event interface, so it holds no data.
/// </summary>
public sealed class ThreatProtectionTurnOnDeepScan;
/// <summary>
/// The global qualifier picks the Core messaging IBaseEvent instead of the in-process one aliased
/// above. Count is settable, so it can be filled in after creation.
/// </summary>
public sealed class VulnerabilityDetectionAppsCountRetrieved : global::LorbeRel.Core.Interfaces.Messaging.IBaseEvent { public int Count { get; set; } }

/// <summary>
/// Unlike the referrer-carrying structs, Id has a public setter.
/// </summary>
public struct WebPopupClose : IUiEvent
{
    public int Id { get; set; }
}

/// <summary>
/// Asks the user whether to delete or restore a quarantined file.
/// </summary>
public sealed record ThreatProtectionShowQuarantinedMalwareUserChoicePopup(global::ThreatProtection.Contracts.FileProtection.FileScanInfo File) : IBaseEvent;

/// <summary>
/// Asks for Firefox to be closed and started again once web protection runs.
/// </summary>
public sealed record RestartFirefox : IBaseEvent;
