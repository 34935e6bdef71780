/*
 * Contract for an async boolean check named for auto-renewal, plus a cache-clearing call.
 */
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Products.Api.Interfaces;

internal interface IVpnAutoRenewalStatusChecker
{
    Task<bool> GetIsAutoRenewalEnabled(CancellationToken cancellationToken = default);
    void ClearCache();
}
