/*
 * Checks internet reachability by sending a GET request to a configured third-party URL, with a
 * three-second limit. DNS for the request is resolved first through IDnsResolver. Any response
 * counts as connected, and any failure counts as not connected.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Http;
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.Common;
using BrareVan.LorbeRel.Infrastructure.Dns;
using BrareVan.LorbeRel.Network.Contracts;
using BrareVan.LorbeRel.Network.Contracts.Settings;
using BrareVan.LorbeRel.Network.Extensions;

namespace BrareVan.LorbeRel.Network
{
    internal sealed class ProbingInternetConnectivityService : IProbingInternetConnectivityService
    {
        private readonly IHttpClientFactory _httpClientFactory;
        private readonly IOptionsMonitor<NetworkFeatureConfig> _lorbeRelFeatureConfig;
        private readonly IOptionsMonitor<NetworkSharedFeatureConfig> _sharedFeatureConfig;
        private readonly IDnsResolver _dnsResolver;
        private readonly TimeSpan _connectivityTestTimeout;

        public ProbingInternetConnectivityService(
            IHttpClientFactory httpClientFactory,
            IOptionsMonitor<NetworkFeatureConfig> lorbeRelFeatureConfig,
            IOptionsMonitor<NetworkSharedFeatureConfig> sharedFeatureConfig,
            IDnsResolver dnsResolver)
        {
            _httpClientFactory = httpClientFactory;
            _lorbeRelFeatureConfig = lorbeRelFeatureConfig;
            _sharedFeatureConfig = sharedFeatureConfig;
            _dnsResolver = dnsResolver;

            // One token built from this timeout covers both DNS resolution and the HTTP request,
            // so the total wait is at most 3 seconds.
            _connectivityTestTimeout = TimeSpan.FromSeconds(3);
        }
        
        public async Task<bool> IsConnectedToInternet()
        {
            try
            {
                using var httpClient = _httpClientFactory.CreateClient();
                using var tokenSource = new CancellationTokenSource(_connectivityTestTimeout);
                using var request = new HttpRequestMessage(
                    HttpMethod.Get, _lorbeRelFeatureConfig.CurrentValue.ThirdPartyInternetConnectivityServiceUrl);
                await request.TryResolveDns(
                    _dnsResolver,
                    _sharedFeatureConfig.CurrentValue.ParallelDnsQueriesEnabled,
                    tokenSource.Token).ConfigureAwait(false);

                // ResponseHeadersRead completes as soon as the headers arrive. The status code is
                // not checked, so an error response still returns true.
                using var _ = await httpClient
                    .SendAsync(request, HttpCompletionOption.ResponseHeadersRead, tokenSource.Token)
                    .ConfigureAwait(false);
                return true;
            }
            catch (Exception)
            {
                // A timeout shows up as a cancellation exception and returns false, like any other
                // failure.
                return false;
            }
        }
    }
}
