/*
 * Declares an empty readonly record struct whose instances carry no data.
 */
namespace ThreatProtection.Contracts.Commands;

public readonly record struct StopFeatures();
