/*
 * Holds the string keys for a version value and a service-lifetime value, plus a short name "tp"
 * that matches the keys' prefix.
 */
namespace ThreatProtection.Contracts.AppFeatures;

public static class ThreatProtectionFeatureKeys
{
    public const string Version = "tp.version";
    public const string ServiceLifetime = "tp.lifetime";

    public const string TpShortAppName = "tp";
}
