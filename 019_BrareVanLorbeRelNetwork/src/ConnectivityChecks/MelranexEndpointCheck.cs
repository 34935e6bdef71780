using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.Infrastructure.Http;
using BrareVan.LorbeRel.Infrastructure.Http.Models;
using BrareVan.LorbeRel.Network.Constants;
using BrareVan.LorbeRel.Network.Contracts.Settings;
using BrareVan.LorbeRel.Network.Models.ThinConnection;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Network.ConnectivityChecks;

/// <summary>
/// Checks the provider's own endpoint, read fresh from config on every run so changes apply without
/// restart.
/// </summary>
internal sealed class MelranexEndpointCheck : IMelranexEndpointCheck
{
    private readonly IHttpRequestProcessor _httpRequestProcessor;
    private readonly IOptionsMonitor<NetworkFeatureConfig> _featureConfig;

    public MelranexEndpointCheck(
        IHttpRequestProcessor httpRequestProcessor,
        IOptionsMonitor<NetworkFeatureConfig> featureConfig)
    {
        _httpRequestProcessor = httpRequestProcessor;
        _featureConfig = featureConfig;
    }

    public ConnectivityCheckKind Kind => ConnectivityCheckKind.Api;

    /// <summary>
    /// Always counts toward the verdict, unlike the ping check.
    /// </summary>
    public bool AffectsVerdict => true;

    public async Task<ConnectivityCheckResult> Run(CancellationToken ct)
    {
        var url = _featureConfig.CurrentValue.NonetCheckEndpoint;
        var result = await _httpRequestProcessor.Get(Request.Create(url), ct).ConfigureAwait(false);
        // Success is decided by HttpResultTypes, not by the request throwing or not.
        var succeeded = HttpResultTypes.Succeeded(result);

        return new ConnectivityCheckResult(succeeded, $"Url {url} returned: {succeeded}");
    }
}
