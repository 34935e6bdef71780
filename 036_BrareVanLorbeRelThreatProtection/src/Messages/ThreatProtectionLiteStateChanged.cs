/*
 * Immutable in-process event that carries one on/off flag.
 */
using BrareVan.Communication.InProcess;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Messages;

/// <summary>
/// Record struct equality compares only Enabled.
/// </summary>
public readonly record struct ThreatProtectionLiteStateChanged(bool Enabled) : IBaseEvent;
