namespace BrareVan.LorbeRel.Network.Contracts.Settings;

/// <summary>
/// Settings for how the connection feature reports internet availability and how no-net verdicts
/// are formed.
/// </summary>
public sealed class NetworkConnectionFeatureConfig
{
    /// <summary>
    /// Gets or sets a delay in milliseconds before updating HasInternet property.
    /// When delay happens HasInternet always equals "false".
    /// Value equals 0 means no delay
    /// </summary>
    public int HasInternetQaDelayInMilliseconds { get; set; } = 300;

    /// <summary>
    /// When true, the ping result is one of the inputs to the no-net verdict.
    /// </summary>
    public bool IsPingAffectingNoNetVerdict { get; set; } = true;

    public bool IsNoNetDeveloperAnalyticsEnabled { get; set; } = true;
}
