using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.Pipes;
using ThreatProtectionService.Core.Interfaces.Token;
using ThreatProtectionService.Infrastructure.Interfaces;

namespace ThreatProtectionService.Infrastructure.Token;

/// <summary>
/// Asks the app for its access token over the pipe and says how the query ended. The app decides itself
/// whether its token must be renewed, so forceRenewal is not sent.
/// </summary>
public sealed class TokenClient : ITokenClient
{
    private readonly ITokenIpcClient _tokenIpcClient;

    public TokenClient(ITokenIpcClient tokenIpcClient)
    {
        _tokenIpcClient = tokenIpcClient;
    }

    public async Task<AppTokenQueryResult> GetAccessToken(bool forceRenewal, CancellationToken ct)
    {
        var stopwatch = Stopwatch.StartNew();
        try
        {
            var token = await _tokenIpcClient.GetAccessToken(ct).ConfigureAwait(false);
            return new AppTokenQueryResult(
                string.IsNullOrEmpty(token) ? AppTokenQueryOutcome.NoToken : AppTokenQueryOutcome.Success,
                token, stopwatch.Elapsed);
        }
        catch (PipeException e)
        {
            return new AppTokenQueryResult(AppTokenQueryOutcome.PipeError, null, stopwatch.Elapsed, e);
        }
        catch (Exception e) when (e is not OperationCanceledException)
        {
            return new AppTokenQueryResult(AppTokenQueryOutcome.Failed, null, stopwatch.Elapsed, e);
        }
    }
}
