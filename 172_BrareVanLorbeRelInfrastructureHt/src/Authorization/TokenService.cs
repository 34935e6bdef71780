/*
 * Holds the current token and renews it. A single async lock covers both reads and renewals, so
 * concurrent callers holding the same expired token queue up behind one another. The first caller
 * renews and records the old token; later callers find it recorded and answer from storage instead
 * of renewing again. A successful renewal stores the new token. A rejected renewal token (400 or
 * 404) clears storage and raises TokenInvalid. Any other failure raises TokenRenewalFailed and
 * throws, and leaves the old token unrecorded so it can be tried again.
 */
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Infrastructure.Http.Authorization.Exceptions;
using BrareVan.LorbeRel.Infrastructure.Http.Authorization.Renewal;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result;
using BrareVan.LorbeRel.Infrastructure.Http.Utils;
using BrareVan.LorbeRel.Security.Contracts.Models;
using BrareVan.LorbeRel.Security.Contracts.Tokens;
using BrareVan.LorbeRel.Security.Contracts.Tokens.Models;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Infrastructure.Http.Authorization;

internal class TokenService : ITokenService
{
    private readonly ITokenStorage _tokenStorage;
    private readonly ITokenEventNotifier _tokenEventNotifier;
    private readonly ITokenRenewer _tokenRenewer;
    private readonly ILogger<TokenService> _logger;
    /// <summary>
    /// Renew runs entirely under this lock, so GetCurrent never reads storage while a renewal is
    /// replacing the token.
    /// </summary>
    private readonly AsyncLock _tokenLock = new AsyncLock();
    /// <summary>
    /// Tokens already sent for renewal; a later call with one of them is answered from the stored
    /// token instead of renewing again. Entries are never removed.
    /// </summary>
    private readonly List<Token> _previousTokens = new List<Token>();

    public TokenService(ITokenStorage tokenStorage, ITokenEventNotifier tokenEventNotifier, ITokenRenewer tokenRenewer,
        ILogger<TokenService> logger)
    {
        _tokenStorage = tokenStorage;
        _tokenEventNotifier = tokenEventNotifier;
        _tokenRenewer = tokenRenewer;
        _logger = logger;
    }

    public async Task<Token> GetCurrent(CancellationToken ct)
    {
        using var _ = await _tokenLock.LockAsync(ct).ConfigureAwait(false);
        return await _tokenStorage.GetToken().ConfigureAwait(false);
    }

    public async Task<AuthorizationResult> TryRenew(Token current, CancellationToken ct)
    {
        if (current is null)
        {
            throw new ArgumentNullException();
        }

        // This check runs before the lock is taken. Without a renewal token nothing can be sent,
        // so listeners are told the token is invalid (unless it is empty) and the caller gets
        // NotAuthorized.
        if (!current.IsRenewValid)
        {
            _logger.LogWarning("No renewal token found");
            Invalidate(current);
            return new AuthorizationResult(AuthorizationResponse.NotAuthorized);
        }

        using var _ = await _tokenLock.LockAsync(ct).ConfigureAwait(false);

        // A caller that waited on the lock while another caller renewed the same token ends up
        // here. It reports Failed if that renewal cleared storage, and Ok if it stored a new
        // token.
        if (_previousTokens.Contains(current))
        {
            _logger.LogWarning("Renewal attempt already made with this token");
            var stored = await _tokenStorage.GetToken().ConfigureAwait(false);
            return new AuthorizationResult(stored.IsEmpty ? AuthorizationResponse.Failed : AuthorizationResponse.Ok);
        }

        return await Renew(current, ct).ConfigureAwait(false);
    }

    private async Task<AuthorizationResult> Renew(Token current, CancellationToken ct)
    {
        // Listeners hear TokenRenewalInitiated before the request; TokenRenewalFailed follows only
        // on the throwing path in HandleError.
        _tokenEventNotifier.TokenRenewalInitiated();

        var renewalResult = await _tokenRenewer.GetRenewed(current, ct).ConfigureAwait(false);

        if (renewalResult.Success)
        {
            await HandleSuccess(current, renewalResult.Token).ConfigureAwait(false);
            return new AuthorizationResult(AuthorizationResponse.Ok);
        }

        if (renewalResult.IsExpiredOrInvalid)
        {
            await HandleInvalidToken(current).ConfigureAwait(false);
            return new AuthorizationResult(AuthorizationResponse.Failed);
        }

        // HandleError throws in every branch, so transient failures reach the caller as
        // exceptions, which AccessTokenInitializer maps to TransientError.
        HandleError(renewalResult);
        return new AuthorizationResult(AuthorizationResponse.TransientError);
    }

    private void HandleError(TokenRenewalResult renewalResult)
    {
        _tokenEventNotifier.TokenRenewalFailed();

        // NoInternet and BlockedEndpoint get their own exception types. Any other error is logged
        // and thrown as TokenRenewalHttpException, including NoError arriving with an unusable
        // token.
        switch (renewalResult.Error)
        {
            case ErrorType.NoInternet:
                throw new NoInternetException();
            case ErrorType.BlockedEndpoint:
                throw new BlockedEndpointException();
            default:
                LogError(renewalResult);
                throw new TokenRenewalHttpException();
        }
    }

    /// <summary>
    /// Storing Token.Empty makes callers that waited on this same old token report Failed.
    /// </summary>
    private async Task HandleInvalidToken(Token previousToken)
    {
        Invalidate(previousToken);
        MarkAsUsed(previousToken);
        await UpdateToken(Token.Empty).ConfigureAwait(false);
    }

    private async Task HandleSuccess(Token previousToken, Token renewed)
    {
        MarkAsUsed(previousToken);
        await UpdateToken(renewed).ConfigureAwait(false);
    }

    private void MarkAsUsed(Token token) { _previousTokens.Add(token); }

    private void Invalidate(Token token)
    {
        if (!token.IsEmpty)
        {
            _tokenEventNotifier.TokenInvalid(token);
        }
    }

    private Task UpdateToken(Token token) { return _tokenStorage.SetToken(token); }

    /// <summary>
    /// Picks one message. An expired returned token is checked first and logged with its expiry
    /// next to the local UTC time; then an empty token; anything else is logged as a transient
    /// failure.
    /// </summary>
    private void LogError(TokenRenewalResult renewalResult)
    {
        if (renewalResult.Token.IsExpired)
        {
            _logger.LogError(
                "Renewed token expired at: {expiresAt} and machine's datetime offset is {dateTimeOffset}",
                renewalResult.Token.ExpiresAt, DateTimeOffset.UtcNow);
        }
        else if (renewalResult.Token.IsEmpty)
        {
            _logger.LogError("Token renewal failed due to empty token");
        }
        else
        {
            _logger.LogError("Token renewal failed due to a transient error");
        }
    }
}
