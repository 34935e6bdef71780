/*
 * Awaits network recovery and returns a bool; it can be cancelled by token or by Cancel.
 */
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Security.Authentication.Login;

public interface INoNetRecoveryWaiter
{
    Task<bool> WaitForRecovery(CancellationToken ct);

    void Cancel();
}
