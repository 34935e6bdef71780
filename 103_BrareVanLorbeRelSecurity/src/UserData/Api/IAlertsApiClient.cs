/*
 * Async source of user alerts, which BillingAlertProvider searches for billing alerts.
 */
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Security.UserData.Contracts;

namespace BrareVan.LorbeRel.Security.UserData.Api;

internal interface IAlertsApiClient
{
    Task<UserAlert[]> GetUserAlerts(CancellationToken token = default);
}
