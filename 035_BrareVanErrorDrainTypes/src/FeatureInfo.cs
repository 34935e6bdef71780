namespace BrareVan.ErrorDrain.Types;

/// <summary>
/// Broad product layer an error is attributed to.
/// </summary>
public enum FeatureScope
{
    // no answer from this lookup: the next one is asked
    Ignore = -1,
    // unknown
    Undefined,
    // Generic platform-based feature - VPN core, lib, daemon etc
    Platform,
    // Infrastructure level feature - (shared by features ...) - e.g. reusable name resolution, HTTP client, TCP session etc 
    Infrastructure,
    // Application level feature
    Feature,
    // Client application feature: matches end the search
    Client
}

/// <param name="Name">Meshnet, FileSharing, ...</param>
/// <param name="Scope">Feature belong to Daemon/Lib/API/...</param>
/// <param name="Info">Origin of type</param>
public record struct FeatureInfo(string Name, FeatureScope Scope, NamespaceInfo? Info)
{
    /// <summary>
    /// Name used for exceptions that match no known feature.
    /// </summary>
    public const string UngroupedName = "ungrouped";

    public FeatureInfo(string Name, FeatureScope Scope) : this(Name, Scope, null)
    {
    }

    /// <summary>
    /// Indicates unknown/unset feature
    /// </summary>
    public static readonly FeatureInfo Empty = new(UngroupedName, FeatureScope.Undefined);
}
