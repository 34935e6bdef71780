/*
 * Empty record struct, so all its instances compare equal.
 */
namespace ThreatProtection.Contracts;

public record struct SettingsRequest;
