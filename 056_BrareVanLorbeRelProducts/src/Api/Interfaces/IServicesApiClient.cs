/*
 * Contract for asynchronously fetching the user's service entries, with an optional cancellation
 * token.
 */
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Products.Api.Models;

namespace BrareVan.LorbeRel.Products.Api.Interfaces;

internal interface IServicesApiClient
{
    Task<UserServices[]> GetUserServices(CancellationToken token = default);
}
