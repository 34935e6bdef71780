/*
 * Checks the configured no-net detection endpoint with an unauthorized GET, sent through the
 * shared HTTP request processor. It reports as the Api kind and always counts toward the verdict.
 */
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.Infrastructure.Http;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Commands;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Request;
using BrareVan.LorbeRel.Network.Contracts.Settings;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Network.ConnectivityChecks;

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

    public bool AffectsVerdict => true;

    public async Task<ConnectivityCheckResult> Run(CancellationToken ct)
    {
        // CurrentValue is read on every run, so a change to the endpoint in configuration applies
        // on the next check without a restart.
        var url = _featureConfig.CurrentValue.NoNetDetectionEndpoint;
        // Run catches nothing here, unlike the third-party checks. Anything Execute throws goes
        // straight to the caller of Run.
        var result = await _httpRequestProcessor.Execute(
            HttpRequestCommandFactory.CreateUnauthorized(new ResourceUri(url), System.Net.Http.HttpMethod.Get), ct).ConfigureAwait(false);
        // Success is decided by the result, not by the request throwing or not.
        var succeeded = result.IsSuccess;

        // For example, a failed call gives the detail "Url <endpoint> returned: False".
        return new ConnectivityCheckResult(succeeded, $"Url {url} returned: {succeeded}");
    }
}
