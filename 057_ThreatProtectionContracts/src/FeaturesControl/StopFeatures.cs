/*
 * Readonly record struct with no fields, so any two instances compare equal.
 */
namespace ThreatProtection.Contracts.FeaturesControl;

public readonly record struct StopFeatures;
