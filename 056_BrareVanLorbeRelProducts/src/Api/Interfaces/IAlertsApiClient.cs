/*
 * Contract for asynchronously fetching an array of alerts, cancellable by an optional token.
 */
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Products.Api.Models;

namespace BrareVan.LorbeRel.Products.Api.Interfaces;

internal interface IAlertsApiClient
{
    Task<UserAlert[]> GetUserAlerts(CancellationToken token = default);
}
