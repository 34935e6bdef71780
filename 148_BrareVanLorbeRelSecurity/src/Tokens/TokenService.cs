/*
 * Serves the stored token and renews it through the renewer one caller at a time under an
 * AsyncLock. A list of tokens already used for renewal lets callers queued behind a renewal reuse
 * its outcome instead of sending the same renewal token again. Results are Success, TokenExpired,
 * Throttled or NoToken, while connection, blocked-endpoint and other HTTP failures are thrown.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Common.Concurrency;
using BrareVan.LorbeRel.Security.Contracts.Models;
using BrareVan.LorbeRel.Security.Contracts.Tokens;
using BrareVan.LorbeRel.Security.Contracts.Tokens.Models;
using BrareVan.LorbeRel.Security.Tokens.Renewal;
using BrareVan.LorbeRel.Security.Tokens.Renewal.Exceptions;

namespace BrareVan.LorbeRel.Security.Tokens;

internal class TokenService : ITokenService
{
    private readonly ITokenStorage _tokenStorage;
    private readonly ITokenEventNotifier _tokenEventNotifier;
    private readonly ITokenRenewer _tokenRenewer;
    private readonly ILogger<TokenService> _logger;
    private readonly AsyncLock _tokenLock;
    /// <summary>
    /// Holds tokens already sent for renewal that either succeeded or were rejected with 400/404.
    /// Entries are only added, so the list grows with each such renewal.
    /// </summary>
    private readonly List<Token> _previousTokens;

    public TokenService(
        ITokenStorage tokenStorage,
        ITokenEventNotifier tokenEventNotifier,
        ITokenRenewer tokenRenewer,
        ILogger<TokenService> logger)
    {
        _tokenStorage = tokenStorage;
        _tokenEventNotifier = tokenEventNotifier;
        _tokenRenewer = tokenRenewer;
        _logger = logger;
        _tokenLock = new AsyncLock();
        _previousTokens = new List<Token>();
    }

    public async Task<Token> GetCurrent(CancellationToken ct)
    {
        // Holding the lock makes a read wait for any renewal in progress, so it returns the token
        // stored after that renewal.
        using var @lock = await _tokenLock.LockAsync(ct).ConfigureAwait(false);
        return await _tokenStorage.GetToken().ConfigureAwait(false);
    }

    public async Task<AuthorizationResult> TryRenew(Token current, CancellationToken ct)
    {
        if (current is null)
        {
            throw new ArgumentNullException();
        }

        // A token without usable renewal data is reported as invalid (unless it is empty) and
        // answered with NoToken before the lock is taken, so no request is sent.
        if (!current.IsRenewValid)
        {
            _logger?.LogWarning("No renewal token found");
            Invalidate(current);
            return new AuthorizationResult(AuthorizationResponse.NoToken);
        }

        using var @lock = await _tokenLock.LockAsync(ct).ConfigureAwait(false);
        // Another caller already renewed with this token while we waited for the lock, so the
        // stored token tells the result without a second request.
        if (_previousTokens.Contains(current))
        {
            _logger?.LogWarning("Renewal attempt already made with this token");
            var stored = await _tokenStorage.GetToken().ConfigureAwait(false);
            // An empty stored token means the earlier attempt was rejected and Token.Empty was
            // saved, which gives TokenExpired. Any other stored token means the earlier renewal
            // succeeded.
            return new AuthorizationResult(stored.IsEmpty ? AuthorizationResponse.TokenExpired : AuthorizationResponse.Success);
        }

        return await Renew(current, ct).ConfigureAwait(false);
    }

    private async Task<AuthorizationResult> Renew(Token current, CancellationToken ct)
    {
        // Checks run in order: success, then a 400/404 rejection, then 429. A 429 that remains
        // after the renewer's domain rotation yields Throttled, and anything else goes to
        // HandleError.
        var renewalResult = await _tokenRenewer.GetRenewed(current, ct).ConfigureAwait(false);
        if (renewalResult.Success)
        {
            await HandleSuccess(current, renewalResult.Token).ConfigureAwait(false);
            return new AuthorizationResult(AuthorizationResponse.Success);
        }

        if (renewalResult.IsExpiredOrInvalid)
        {
            await HandleInvalidToken(current).ConfigureAwait(false);
            return new AuthorizationResult(AuthorizationResponse.TokenExpired);
        }

        if (renewalResult.StatusCode is System.Net.HttpStatusCode.TooManyRequests)
        {
            return new AuthorizationResult(AuthorizationResponse.Throttled);
        }

        HandleError(renewalResult);
        return new AuthorizationResult(AuthorizationResponse.NoChange);
    }

    private void HandleError(TokenRenewalResult renewalResult)
    {
        // ConnectionError becomes NoInternetException and BlockedEndpoint becomes
        // BlockedEndpointException. Any other error is logged and thrown as
        // TokenRenewalHttpException, which HttpTokenProvider turns back into an ErrorType.
        switch (renewalResult.Error)
        {
            case Infrastructure.Http.Models.Result.ErrorType.ConnectionError:
                throw new NoInternetException();
            case Infrastructure.Http.Models.Result.ErrorType.BlockedEndpoint:
                throw new BlockedEndpointException();
            default:
                LogError(renewalResult);
                throw new TokenRenewalHttpException();
        }
    }

    private async Task HandleInvalidToken(Token previousToken)
    {
        Invalidate(previousToken);
        // Recording the rejected token makes later callers holding it return at once instead of
        // calling the service again.
        MarkAsUsed(previousToken);
        // Storing Token.Empty is what later gives queued callers TokenExpired at the stored-token
        // check.
        await UpdateToken(Token.Empty).ConfigureAwait(false);
    }

    private async Task HandleSuccess(Token previousToken, Token renewed)
    {
        // The old token is recorded and the new one stored while the caller's lock is still held,
        // so a waiting caller sees both changes together.
        MarkAsUsed(previousToken);
        await UpdateToken(renewed).ConfigureAwait(false);
    }

    private void MarkAsUsed(Token token)
    {
        _previousTokens.Add(token);
    }

    private void Invalidate(Token token)
    {
        // Empty tokens raise no invalidation event.
        if (!token.IsEmpty)
        {
            _tokenEventNotifier.TokenInvalid(token);
        }
    }

    private Task UpdateToken(Token token)
    {
        return _tokenStorage.SetToken(token);
    }

    private void LogError(TokenRenewalResult renewalResult)
    {
        // The current UTC time is logged next to the expiry so that a renewed token that is
        // already expired can be traced to the machine clock.
        if (renewalResult.Token.IsExpired)
        {
            _logger?.LogError(
                "Renewed token expired at: {expiresAt} and machine's datetime offset is {dateTimeOffset}",
                renewalResult.Token.ExpiresAt,
                DateTimeOffset.UtcNow);
        }
        else if (renewalResult.Token.IsEmpty)
        {
            _logger?.LogError("Token renewal failed due to empty token");
        }
        else
        {
            _logger?.LogError("Token renewal failed due to a transient error");
        }
    }
}
