/*
 * Contract for an asynchronous step to run before logout, cancellable through its token.
 */
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Security.Contracts.Startup;

public interface IBeforeLogout
{
    public Task OnBeforeLogout(CancellationToken cancellationToken);
}
