/*
 * On each scheduled run, reads the stored token and renews it only when it is near expiry and has
 * usable renewal data. Renewal is retried up to three times, but only when an attempt throws.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Security.Contracts.Models;
using BrareVan.LorbeRel.Security.Contracts.Tokens;

namespace BrareVan.LorbeRel.Security.Tokens.Renewal;

internal class PeriodicTokenRenewer
{
    private readonly ITokenService _tokenService;
    private readonly ILogger<PeriodicTokenRenewer> _logger;

    public PeriodicTokenRenewer(ITokenService tokenService, ILogger<PeriodicTokenRenewer> logger)
    {
        _tokenService = tokenService;
        _logger = logger;
    }

    public async Task Execute(CancellationToken ct)
    {
        var currentToken = await _tokenService.GetCurrent(ct).ConfigureAwait(false);
        // TimeLeftToTriggerRenewal is 30 + 5 = 35 minutes, so a token expiring in 40 minutes is
        // left alone and one expiring in 20 minutes is renewed. Because the margin exceeds the
        // 30-minute check interval, a token skipped with 36 minutes left is caught at the next
        // check with about 6 minutes left.
        var timeLeft = currentToken.ExpiresAt - DateTimeOffset.UtcNow;

        if (timeLeft > PeriodicRenewalTimes.TimeLeftToTriggerRenewal)
        {
            _logger?.LogDebug("Token still valid for {TimeLeft}, no need to attempt renewal", timeLeft);
            return;
        }

        if (currentToken is not null && currentToken.IsEmpty && !currentToken.IsRenewValid)
        {
            _logger?.LogDebug("Cannot renew empty token");
            return;
        }

        await AttemptRenewal(currentToken, ct).ConfigureAwait(false);
    }

    private async Task AttemptRenewal(Token current, CancellationToken ct)
    {
        // An unsuccessful result is logged and ends the loop through the final break. Only a
        // thrown exception reaches continue, so at most three calls are made, with no delay
        // between them.
        for (int i = 0; i < 3; i++)
        {
            try
            {
                _logger?.LogDebug("Attempting to renew token, expires at {ExpiresAt}", current.ExpiresAt);
                var result = await _tokenService.TryRenew(current, ct).ConfigureAwait(false);
                if (result.Success)
                {
                    _logger?.LogDebug("Periodic renewal successful");
                    break;
                }

                _logger?.LogError("Could not renew, the token might be invalid");
            }
            catch (Exception exception)
            {
                _logger?.LogError(exception, "Error renewing the token");
                continue;
            }

            break;
        }
    }
}
