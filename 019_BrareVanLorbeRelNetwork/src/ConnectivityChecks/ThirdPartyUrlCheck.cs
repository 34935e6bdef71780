/*
 * Sends a GET to the configured third-party URL using the base class's plain send, so the host
 * name goes through the system's normal DNS. When the feature flag is off, it sends nothing and
 * reports failure.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.Network.Contracts.Settings;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Network.ConnectivityChecks;

internal sealed class ThirdPartyUrlCheck : BaseThirdPartyConnectivityCheck
{
    private readonly IOptionsMonitor<NetworkFeatureConfig> _featureConfig;

    public ThirdPartyUrlCheck(
        IHttpClientFactory httpClientFactory,
        IOptionsMonitor<NetworkFeatureConfig> featureConfig,
        ILogger<ThirdPartyUrlCheck> logger) : base(httpClientFactory, logger)
    {
        _featureConfig = featureConfig;
    }

    public override ConnectivityCheckKind Kind => ConnectivityCheckKind.ThirdParty;

    public override bool AffectsVerdict => true;

    public override async Task<ConnectivityCheckResult> Run(CancellationToken ct)
    {
        var config = _featureConfig.CurrentValue;
        // Being off reports a failure rather than a skip, and AffectsVerdict stays true while the
        // check is disabled.
        if (!config.ThirdPartyNonetCheckEnabled)
        {
            return new ConnectivityCheckResult(false, "Third-party nonet check is disabled.");
        }

        var url = config.ThirdPartyInternetConnectivityServiceUrl;
        // SendRequest never throws; timeouts, cancellation and errors all come back as false.
        var succeeded = await SendRequest(url, ct).ConfigureAwait(false);

        return new ConnectivityCheckResult(succeeded, $"{url} with native DNS is successful: {succeeded}.");
    }
}
