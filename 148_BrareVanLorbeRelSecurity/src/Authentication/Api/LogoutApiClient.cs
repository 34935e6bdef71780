/*
 * Sends two authorized HTTP calls through the injected request processor: a DELETE to the user
 * token resource and a POST to the OAuth logout resource. Each method reduces the processor's
 * result to its success flag, so callers get no response body or error detail.
 */
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Infrastructure.Http;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Request;

namespace BrareVan.LorbeRel.Security.Authentication.Api
{
    internal class LogoutApiClient : ILogoutApiClient
    {
        private readonly IHttpRequestProcessor _httpRequestProcessor;

        public LogoutApiClient(IHttpRequestProcessor httpRequestProcessor)
        {
            _httpRequestProcessor = httpRequestProcessor;
        }

        public async Task<bool> TryDeleteToken(CancellationToken cancellationToken)
        {
            var command = HttpRequestCommandFactory.CreateAuthorized(
                (ResourceUri)"v1/users/tokens",
                HttpMethod.Delete);

            // ConfigureAwait(false) avoids resuming on the caller's context. A non-success result
            // becomes false rather than an exception from this method.
            var result = await _httpRequestProcessor.Execute(command, cancellationToken).ConfigureAwait(false);
            return result.IsSuccess;
        }

        public async Task<bool> TryLogoutUser(CancellationToken cancellationToken)
        {
            var command = HttpRequestCommandFactory.CreateAuthorized(
                (ResourceUri)"v1/users/oauth/logout",
                HttpMethod.Post);

            var result = await _httpRequestProcessor.Execute(command, cancellationToken).ConfigureAwait(false);
            return result.IsSuccess;
        }
    }
}
