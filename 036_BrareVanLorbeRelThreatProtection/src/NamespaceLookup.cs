using BrareVan.ErrorDrain.Types;

namespace BrareVan.LorbeRel.ThreatProtection.UI;

/// <summary>
/// Files errors thrown from Threat Protection code (this module, its abstractions and the service
/// contracts) under the threat protection feature; other namespaces are left to the next lookup.
/// </summary>
internal sealed class NamespaceLookup : INamespaceFeature
{
    private const string FeatureName = "threat_protection";
    private static readonly string[] Prefixes = ["BrareVan.LorbeRel.ThreatProtection", "ThreatProtection."];

    public FeatureInfo GetFeature(NamespaceInfo namespaceInfo) =>
        Prefixes.Any(prefix => namespaceInfo.Name.StartsWith(prefix, StringComparison.Ordinal))
            ? new FeatureInfo(FeatureName, FeatureScope.Feature, namespaceInfo)
            : new FeatureInfo(string.Empty, FeatureScope.Ignore);
}
