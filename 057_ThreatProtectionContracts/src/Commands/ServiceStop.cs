/*
 * Defines a memberless immutable record struct, so all instances compare equal.
 */
namespace ThreatProtection.Contracts.Commands;

public readonly record struct ServiceStop();
