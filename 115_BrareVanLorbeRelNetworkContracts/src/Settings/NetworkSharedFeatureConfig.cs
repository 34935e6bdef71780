namespace BrareVan.LorbeRel.Network.Contracts.Settings;

/// <summary>
/// Settings shared across network features.
/// </summary>
public sealed class NetworkSharedFeatureConfig
{
    /// <summary>
    /// Gets or sets a value indicating whether IMainVpnApi and IRemoteInternetConnectivityApi
    /// can fire concurrently per strategy step.
    /// </summary>
    public bool ParallelDnsQueriesEnabled { get; set; }
}
