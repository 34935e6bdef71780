/*
 * Contract for async internet and Melranex API reachability checks, plus a setter for a nullable
 * QA status.
 */
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Network.Contracts;

public interface IInternetConnectivityService
{
    Task<bool> GetConnectionStatus(CancellationToken ct = default);

    void SetCurrentQaStatus(bool? value);

    Task<bool> GetMelranexApiStatus(CancellationToken ct);
}
