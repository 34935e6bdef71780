using BrareVan.Communication.Pipes.PubSub;
using BrareVan.LorbeRel.Shell.Abstractions;
using LorbeRel.Infrastructure.IP;
using Microsoft.Extensions.Logging;

namespace LorbeRel.Application.Services.Service;

/// <summary>
/// The user's country as the VPN service last found it (looked up only while the VPN is off, so it is
/// never the VPN server's); none when the service has not found it yet or does not answer in time.
/// </summary>
public class UserCountryProvider(IQuerySource queries, ILogger<UserCountryProvider> logger) : IUserCountryProvider
{
    public async Task<string?> GetCountryCode(TimeSpan timeout, CancellationToken ct)
    {
        using var cts = CancellationTokenSource.CreateLinkedTokenSource(ct);
        cts.CancelAfter(timeout);
        try
        {
            var location = await queries.Query<IpInfoRequest, IpLocationInfo>(new IpInfoRequest(),
                error => new InvalidOperationException("User location query failed", error.LastException), cts.Token).ConfigureAwait(false);
            return location?.IpInfo?.CountryCode;
        }
        catch (Exception e) when (e is InvalidOperationException or OperationCanceledException)
        {
            logger.LogWarning(e, "The user's country is not known");
            return null;
        }
    }
}
