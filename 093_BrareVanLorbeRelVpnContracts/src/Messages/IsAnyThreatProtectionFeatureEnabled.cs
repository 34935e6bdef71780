/*
 * Declares a message type that carries no data.
 */
namespace BrareVan.LorbeRel.Vpn.Contracts.Messages;

/// <summary>
/// With no fields, every instance is equal to every other.
/// </summary>
public readonly record struct IsAnyThreatProtectionFeatureEnabled { }
