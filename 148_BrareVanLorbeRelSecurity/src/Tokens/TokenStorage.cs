/*
 * Reads and writes the user's token through a provider that a factory supplies on every call,
 * mapping ExpirationDate to the Token expiry. A write reports the result to developer analytics,
 * saves the token, raises TokenUpdated and records the renewal time in the application context, in
 * that order.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Security.Contracts.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Models;
using BrareVan.LorbeRel.Security.Contracts.Tokens;
using BrareVan.FendaTo.Core;
using BrareVan.FendaTo.Core.Interfaces;
using BrareVan.FendaTo.BridaLia.Interfaces;

namespace BrareVan.LorbeRel.Security.Tokens;

internal class TokenStorage : ITokenStorage
{
    private readonly Func<IUserTokenProvider> _userTokenProvider;
    private readonly IDeveloperAnalytics _developerAnalytics;
    private readonly IBridaLiaContext _applicationContext;
    private readonly ITokenEventNotifier _tokenEventNotifier;
    private readonly ILogger<TokenEventNotifier> _logger;

    private const int TokenRenewSuccess = 0;
    private const int TokenRenewFailure = 1;

    public TokenStorage(
        Func<IUserTokenProvider> tokenProvider,
        IDeveloperAnalytics developerAnalytics,
        IBridaLiaContext applicationContext,
        ITokenEventNotifier tokenEventNotifier,
        ILogger<TokenEventNotifier> logger)
    {
        _userTokenProvider = tokenProvider;
        _developerAnalytics = developerAnalytics;
        _applicationContext = applicationContext;
        _tokenEventNotifier = tokenEventNotifier;
        _logger = logger;
    }

    public async Task<Token> GetToken()
    {
        // The factory is called for each operation instead of once in the constructor, so every
        // read and write uses whatever provider it returns at that moment.
        var token = await _userTokenProvider().GetCurrentTokenAsync().ConfigureAwait(false);
        return new Token(token.AccessToken, token.RenewalToken, token.ExpirationDate);
    }

    public async Task SetToken(Token token)
    {
        SendDeveloperEvent(token);
        await _userTokenProvider().Save(token.AccessToken, token.RenewalToken, token.ExpiresAt).ConfigureAwait(false);

        _logger?.LogInformation("Raising TokenUpdated event");
        // An empty token also raises TokenUpdated once it has been saved.
        _tokenEventNotifier.TokenUpdated(token);

        // The time is stored as Unix seconds cast to int.
        _applicationContext.CurrentStateTokenRenewDate((int)DateTimeOffset.UtcNow.ToUnixTimeSeconds());
    }

    private void SendDeveloperEvent(Token token)
    {
        // An empty token reports TokenRenewFailure (1), and any other token reports
        // TokenRenewSuccess (0).
        _developerAnalytics.SendDeveloperAnalyticsEvent(
            "Token renew finished with result",
            LogLevel.Information,
            token.IsEmpty ? TokenRenewFailure : TokenRenewSuccess);
    }
}
