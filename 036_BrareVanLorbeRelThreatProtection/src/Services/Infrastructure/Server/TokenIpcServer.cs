/*
 * Serves the current access token to IPC callers by asking IValidAccessTokenProvider for a valid
 * token and returning only its AccessToken string.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.Pipes;
using BrareVan.Communication.Pipes.Discovery;
using BrareVan.LorbeRel.Security.Contracts.Tokens;
using ThreatProtection.Contracts.Ipc;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.Infrastructure.Server;

internal class TokenIpcServer : ITokenIpc, IServe<ITokenIpc>
{
    private readonly IValidAccessTokenProvider _validAccessTokenProvider;
    private readonly ILogger _logger;

    public TokenIpcServer(
        IValidAccessTokenProvider validAccessTokenProvider,
        IPipeDiscovery pipeDiscovery,
        ILogger<TokenIpcServer> logger)
    {
        _validAccessTokenProvider = validAccessTokenProvider;
        _logger = logger;
    }

    public async Task<string> GetAccessToken()
    {
        try
        {
            // No cancellation token is available here, so the call runs until the provider
            // completes or throws.
            var accessToken = await _validAccessTokenProvider.GetValidToken(CancellationToken.None);
            return accessToken.AccessToken;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to get token");
            // Any failure is logged and turned into an empty string instead of an exception, so
            // callers must treat an empty result as no token.
            return string.Empty;
        }
    }
}
