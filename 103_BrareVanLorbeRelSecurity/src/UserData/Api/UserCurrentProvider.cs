/*
 * Fetches the signed-in user from the authorized "v1/users/current" endpoint through the shared
 * HTTP request processor. It returns the deserialized User, or null when the response carries no
 * data, logging an error in that case.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Infrastructure.Http;
using Melranex.Logging;

namespace BrareVan.LorbeRel.Security.UserData.Api
{
    internal class UserCurrentProvider : IUserCurrentProvider
    {
        private readonly ILogger<UserCurrentProvider> _logger;
        private readonly IHttpRequestProcessor _httpRequestProcessor;

        public UserCurrentProvider(ILogger<UserCurrentProvider> logger, IHttpRequestProcessor httpRequestProcessor)
        {
            _logger = logger;
            _httpRequestProcessor = httpRequestProcessor;
        }

        public async Task<BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.User> GetCurrentUser(CancellationToken token = default)
        {
            var command = BrareVan.LorbeRel.Infrastructure.Http.HttpRequestCommandFactory
                .CreateAuthorized("v1/users/current", HttpMethod.Get);
            var response = await _httpRequestProcessor
                .Execute<BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.User>(command, token).ConfigureAwait(false);
            var result = response.Data;

            // A null Data is logged but not thrown, so callers receive null and must handle it
            // themselves.
            if (result == null)
            {
                _logger.LogError("{function} failed", nameof(GetCurrentUser));
            }

            return result;
        }
    }
}
