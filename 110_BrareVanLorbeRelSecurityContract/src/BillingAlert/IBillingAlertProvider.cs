/*
 * Contract for fetching the user's billing alert asynchronously; the cancellation token lets a
 * caller abort the fetch.
 */
using BrareVan.LorbeRel.Security.Contracts.BillingAlert.Models;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Security.Contracts.BillingAlert
{
    public interface IBillingAlertProvider
    {
        Task<UserBillingAlert> GetBillingAlert(CancellationToken token);
    }
}
