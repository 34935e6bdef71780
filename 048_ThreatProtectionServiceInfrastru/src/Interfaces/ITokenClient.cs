using ThreatProtectionService.Infrastructure.Token;
using System.Threading;
using System.Threading.Tasks;

namespace ThreatProtectionService.Infrastructure.Interfaces;

/// <summary>
/// Fetches an access token asynchronously, optionally forcing renewal, and can be cancelled.
/// </summary>
public interface ITokenClient
{
    Task<AppTokenQueryResult> GetAccessToken(bool forceRenewal, CancellationToken ct);
}
