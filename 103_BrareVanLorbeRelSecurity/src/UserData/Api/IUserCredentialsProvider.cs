/*
 * Async fetch of the user's service credentials response, cancellable through the token.
 */
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Security.UserData.Models;

namespace BrareVan.LorbeRel.Security.UserData.Api;

internal interface IUserCredentialsProvider
{
    Task<ServicesCredentialsApiResponse> GetUserServicesCredentials(CancellationToken ct);
}
