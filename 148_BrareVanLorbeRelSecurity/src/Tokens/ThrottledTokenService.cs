/*
 * Wraps a token service and spaces out renewal calls, while reads pass straight through. Each
 * renewal call that returns pushes the earliest next renewal later. A call made before that moment
 * throws TokenRenewalThrottledException carrying the allowed time and never reaches the inner
 * service.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Security.Contracts.Models;
using BrareVan.LorbeRel.Security.Contracts.Tokens;
using BrareVan.LorbeRel.Security.Contracts.Tokens.Exceptions;
using BrareVan.LorbeRel.Security.Contracts.Tokens.Models;
using LorbeRel.Core.Interfaces.DateTimeProvider;

namespace BrareVan.LorbeRel.Security.Tokens;

internal class ThrottledTokenService : IThrottledTokenService
{
    private const int MaxRenewCountUntilFixedInterval = 5;
    private readonly ITokenService _tokenService;
    private readonly IDateTimeProvider _dateTimeProvider;
    private DateTime _minimumTimeForNextRenewal = DateTime.MinValue;
    private int _renewCount;

    public ThrottledTokenService(ITokenService tokenService, IDateTimeProvider dateTimeProvider)
    {
        _tokenService = tokenService;
        _dateTimeProvider = dateTimeProvider;
    }

    public Task<Token> GetCurrent(CancellationToken ct)
    {
        return _tokenService.GetCurrent(ct);
    }

    public async Task<AuthorizationResult> TryRenew(Token current, CancellationToken ct)
    {
        if (_dateTimeProvider.UtcNow < _minimumTimeForNextRenewal)
        {
            throw new TokenRenewalThrottledException(
                "Too many renewal requests in a short period of time",
                _minimumTimeForNextRenewal);
        }

        // If the inner call throws, the count and next time stay unchanged, so only completed
        // calls, successful or not, add to the wait.
        var result = await _tokenService.TryRenew(current, ct).ConfigureAwait(false);
        SetNextRenewalTime();
        return result;
    }

    private void SetNextRenewalTime()
    {
        _renewCount++;
        // The wait grows by one minute per call and caps at five: after calls 1 to 6 the gaps are
        // 1, 2, 3, 4, 5 and 5 minutes. The count is not reset here.
        var minutesToAdd = TimeSpan.FromMinutes(Math.Min(_renewCount, MaxRenewCountUntilFixedInterval));
        _minimumTimeForNextRenewal = _dateTimeProvider.UtcNow.Add(minutesToAdd);
    }
}
