using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Security.UserData.Models;

namespace BrareVan.LorbeRel.Security.UserData.Api;

/// <summary>
/// Source of the account's payments, fetched asynchronously with cancellation.
/// </summary>
internal interface IUserPaymentsProvider
{
    /// <summary>
    /// Retrieves user payments from the API.
    /// </summary>
    Task<UserPaymentsApiResponse> GetUserPayments(CancellationToken ct);
}
