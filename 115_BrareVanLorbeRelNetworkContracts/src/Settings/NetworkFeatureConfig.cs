namespace BrareVan.LorbeRel.Network.Contracts.Settings;

public sealed class NetworkFeatureConfig
{
    /// <summary>
    /// Gets or sets a url of the service to check during NoNet detection routine
    /// </summary>
    public string NoNetDetectionEndpoint { get; set; } = string.Empty;

    /// <summary>
    /// When true, network status checks rotate across domains instead of always using one.
    /// </summary>
    public bool RotateDomainsForNetworkStatusCheck { get; set; } = true;

    /// <summary>
    /// Limit for a single status request; the overall limit below covers all retries combined.
    /// </summary>
    public int NetworkStatusCheckRequestTimeoutMs { get; set; } = 5000;

    /// <summary>
    /// Gets or sets a timeout in milliseconds for the whole network status check process (all retries combined)
    /// </summary>
    public int NetworkStatusCheckTimeoutMs { get; set; } = 15000;

    /// <summary>
    /// Defaults allow three requests of up to 5000 ms each, fitting inside the 15000 ms overall
    /// limit.
    /// </summary>
    public int NetworkStatusCheckRetryCount { get; set; } = 3;

    /// <summary>
    /// Gets or sets a 3rd party internet connectivity enpoint url
    /// </summary>
    public string ThirdPartyInternetConnectivityServiceUrl { get; set; } = "http://www.msftconnecttest.com/connecttest.txt";

    /// <summary>
    /// When true, the third-party connectivity URL above is also used for no-net checks.
    /// </summary>
    public bool ThirdPartyNonetCheckEnabled { get; set; } = true;

    public string ServerForPingCheck { get; set; } = "1.1.1.1";
}
