using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Security.UserData.Models;

namespace BrareVan.LorbeRel.Security.UserData.Api;

/// <summary>
/// Source of the account's orders, fetched asynchronously with cancellation.
/// </summary>
internal interface IUserOrdersProvider
{
    /// <summary>
    /// Retrieves user orders from the API.
    /// </summary>
    Task<UserOrdersApiResponse> GetUserOrders(CancellationToken ct);
}
