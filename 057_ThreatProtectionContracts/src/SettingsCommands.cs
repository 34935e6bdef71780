/*
 * Groups two data-only command records; one of them carries an access token string.
 */
using System.Diagnostics.CodeAnalysis;

namespace ThreatProtection.Contracts;

public static class SettingsCommands
{
    public readonly record struct UpdateToken(string AccessToken);
    public readonly record struct GetThreatProtectionVersion;
}
