/*
 * Builds a page link that may carry a TrustPass token. The URL is parsed first, then three gates
 * are checked in order: the remote TrustPass setting, the host policy, and whether a token could
 * be created. If any gate fails, the parsed page URI is returned unchanged. Otherwise the token
 * and owner id from an authorized POST to the trusted-token endpoint are added to the URI.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Transactions;
using Melranex.Logging;
using Melranex.Logging.Abstractions;
using BrareVan.LorbeRel.Infrastructure.Http;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Commands;
using BrareVan.LorbeRel.Security.Authentication.Api.Contracts;
using BrareVan.LorbeRel.Security.Contracts.TrustPass;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Extensions;
using LorbeRel.Shared;
using LorbeRel.Core.Interfaces.Settings;

namespace BrareVan.LorbeRel.Security.TrustPass
{
    internal class TrustPassUrlProviderV2 : ITrustPassUrlProvider
    {
        private readonly IHttpRequestProcessor _httpRequestProcessor;
        private readonly IRemoteConfigSettingsManager _settings;
        private readonly ILog _log = LogProvider.GetCurrentClassLogger();

        public TrustPassUrlProviderV2(
            IHttpRequestProcessor httpRequestProcessor,
            IRemoteConfigSettingsManager settings)
        {
            _httpRequestProcessor = httpRequestProcessor;
            _settings = settings;
        }

        /// <summary>
        /// The caller always gets a usable link. Token and owner id are added only when remote
        /// settings enable it, the host is first-party and a token arrives.
        /// </summary>
        public async Task<Uri> GetUrlWithTrustPass(string initialPageUrl)
        {
            // Parsed before any check, so a null, malformed or relative string throws here even
            // when TrustPass is disabled.
            var pageUri = new Uri(initialPageUrl);
            if (!await _settings.TrustPassEnabled().ConfigureAwait(false))
            {
                _log.Info("TrustPass disabled");
                return pageUri;
            }

            // No token is minted or attached for a host that is not first-party.
            if (!TrustedPassHostPolicy.MayReceiveToken(pageUri))
            {
                return pageUri;
            }

            var trustedPassToken = await CreateTrustedPassToken().ConfigureAwait(false);
            if (trustedPassToken == null)
            {
                _log.Error("Failed to get TrustPass url");
                return pageUri;
            }

            // The two values are added under the names trusted_pass_token and owner_id.
            return pageUri
                .AddNonEmptyParameter("trusted_pass_token", trustedPassToken.Token)
                .AddNonEmptyParameter("owner_id", trustedPassToken.OwnerId);
        }

        private async Task<TrustedPassToken?> CreateTrustedPassToken()
        {
            // Caps the token request at three seconds. The source is disposed when the method
            // returns, after the awaited call has finished.
            using var cts = new CancellationTokenSource(TimeSpan.FromSeconds(3));

            var createTrustedTokenCmd =
                HttpRequestCommandFactory.CreateAuthorized("v1/users/oauth/tokens/trusted", HttpMethod.Post);
            var response =
                await _httpRequestProcessor.Execute<TrustedPassToken>(createTrustedTokenCmd, cts.Token)
                    .ConfigureAwait(false);
            // Data is passed back as is. A null here is what makes GetUrlWithTrustPass log an
            // error and fall back to the plain page URI.
            return response.Data;
        }
    }
}
