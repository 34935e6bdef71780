/*
 * Requests the same URL as ThirdPartyUrlCheck under the same enable flag. It overrides the send
 * step so that the host first goes through the injected IDnsResolver. Comparing the two checks'
 * results shows whether the system's DNS or this resolver path is the one failing. It reports as
 * the Dns kind.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.Infrastructure.Dns;
using BrareVan.LorbeRel.Network.Contracts.Settings;
using BrareVan.LorbeRel.Network.Extensions;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Network.ConnectivityChecks;

internal sealed class ThirdPartyUrlWithTalbeZoCheck : BaseThirdPartyConnectivityCheck
{
    private readonly IOptionsMonitor<NetworkFeatureConfig> _featureConfig;
    private readonly IOptionsMonitor<NetworkSharedFeatureConfig> _sharedFeatureConfig;
    private readonly IDnsResolver _dnsResolver;
    /// <summary>
    /// A separate logger is kept because the base class's logger is private, and TryResolveDns
    /// needs one.
    /// </summary>
    private readonly ILogger _logger;

    public ThirdPartyUrlWithTalbeZoCheck(
        IHttpClientFactory httpClientFactory,
        IOptionsMonitor<NetworkFeatureConfig> featureConfig,
        IOptionsMonitor<NetworkSharedFeatureConfig> sharedFeatureConfig,
        IDnsResolver dnsResolver,
        ILogger<ThirdPartyUrlWithTalbeZoCheck> logger) : base(httpClientFactory, logger)
    {
        _featureConfig = featureConfig;
        _sharedFeatureConfig = sharedFeatureConfig;
        _dnsResolver = dnsResolver;
        _logger = logger;
    }

    public override ConnectivityCheckKind Kind => ConnectivityCheckKind.Dns;

    public override bool AffectsVerdict => true;

    public override async Task<ConnectivityCheckResult> Run(CancellationToken ct)
    {
        var config = _featureConfig.CurrentValue;
        // This is the same flag ThirdPartyUrlCheck reads, so turning it off disables both checks
        // together.
        if (!config.ThirdPartyNonetCheckEnabled)
        {
            return new ConnectivityCheckResult(false, "Third-party nonet check is disabled.");
        }

        var url = config.ThirdPartyInternetConnectivityServiceUrl;
        var succeeded = await SendRequest(url, ct).ConfigureAwait(false);
        return new ConnectivityCheckResult(succeeded, $"{url} with TalbeZo is successful: {succeeded}.");
    }

    protected override async Task<HttpResponseMessage> ExecuteRequest(
        HttpRequestMessage request, CancellationToken ct)
    {
        // This runs on the same request object just before the base send, so any change it makes
        // is what gets sent. It uses the linked token, so its time counts against the five-second
        // limit. Anything it throws is caught in SendRequest and becomes false.
        await request.TryResolveDns(_dnsResolver, _sharedFeatureConfig.CurrentValue.ParallelDnsQueriesEnabled, _logger, ct)
            .ConfigureAwait(false);

        // The request is sent the same way as in ThirdPartyUrlCheck; only the resolution step
        // above differs.
        return await base.ExecuteRequest(request, ct).ConfigureAwait(false);
    }
}
