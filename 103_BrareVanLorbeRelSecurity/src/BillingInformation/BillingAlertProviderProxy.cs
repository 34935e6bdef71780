/*
 * Serves billing-alert requests by sending a query over a pub/sub query source rather than calling
 * the alerts API directly.
 */
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.LorbeRel.Security.Contracts.BillingAlert;
using BrareVan.LorbeRel.Security.Contracts.BillingAlert.Models;

namespace BrareVan.LorbeRel.Security.BillingInformation;

internal class BillingAlertProviderProxy : IBillingAlertProvider
{
    private readonly IQuerySource _queries;

    public BillingAlertProviderProxy(IQuerySource queries)
    {
        _queries = queries;
    }

    public async Task<UserBillingAlert> GetBillingAlert(CancellationToken token)
    {
        // Sends an empty GetUserBillingAlert and awaits the typed reply; the lambda gives the
        // query source the error's LastException.
        return await _queries.Query<GetUserBillingAlert, UserBillingAlert>(new GetUserBillingAlert(), err => err.LastException, token).ConfigureAwait(false);
    }
}
