/*
 * Assembles the authenticated user for the app from three backend calls: current user, service
 * credentials and user services. The calls start together under one linked cancellation source and
 * are checked in that order. The first failure cancels the rest and becomes the result type. On
 * success, services become subscriptions and dedicated IP servers, and dedicated servers are
 * fetched separately when the user owns that service. Everything is then combined with the
 * credentials and user fields into a User.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result;
using BrareVan.LorbeRel.Security.Contracts.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.DedicatedIP;
using BrareVan.LorbeRel.Security.UserData.Api;
using BrareVan.LorbeRel.Security.UserData.Helpers;
using BrareVan.LorbeRel.Security.UserData.Models;
using LorbeRel.Core.Extensions;
using LorbeRel.Infrastructure.Extensions;
using LorbeRel.Infrastructure.Servers.Api;
using LorbeRel.Infrastructure.Servers.DedicatedServers;
using CurrentUserResult = BrareVan.LorbeRel.Security.Contracts.Models.Authentication.CurrentUserResult;

namespace BrareVan.LorbeRel.Security.UserData;

internal class UserDataRetriever : IUserDataRetriever
{
    private readonly ICurrentUserProvider _currentUserProvider;
    private readonly IUserCredentialsProvider _userCredentialsProvider;
    private readonly IUserServicesProvider _userServicesProvider;
    private readonly IDedicatedServerProvider _dedicatedServersApiClient;
    private readonly ILogger<UserDataRetriever> _logger;

    public UserDataRetriever(
        ICurrentUserProvider currentUserProvider,
        IUserCredentialsProvider userCredentialsProvider,
        IUserServicesProvider userServicesProvider,
        BrareVan.FendaTo.Core.Interfaces.IDeveloperAnalytics developerAnalytics,
        IDedicatedServerProvider dedicatedServersApiClient,
        ILogger<UserDataRetriever> logger)
    {
        _currentUserProvider = currentUserProvider;
        _userCredentialsProvider = userCredentialsProvider;
        _userServicesProvider = userServicesProvider;
        _dedicatedServersApiClient = dedicatedServersApiClient;
        _logger = logger;
    }

    public async Task<CurrentUserResult> GetCurrentUser(CancellationToken ct = default)
    {
        // Linking to ct lets both the caller and a failed response cancel the pending requests.
        // The using disposes the source when the method returns.
        using var cts = CancellationTokenSource.CreateLinkedTokenSource(ct);

        // All three requests start before any await, so they run at the same time rather than one
        // after another.
        var userResponseTask = _currentUserProvider.GetCurrentUser(cts.Token);
        var credentialsTask = _userCredentialsProvider.GetUserServicesCredentials(cts.Token);
        var servicesTask = _userServicesProvider.GetUserServices(cts.Token);

        // Results are awaited in a fixed order. If the user call fails, the credentials and
        // services tasks are cancelled and not awaited here.
        var userResponse = await userResponseTask.ConfigureAwait(false);
        if (!userResponse.IsSuccess)
        {
            return HandleFailedResponse(userResponse, "v1/users/current", "Failed to get current user", cts);
        }

        var credentialsResponse = await credentialsTask.ConfigureAwait(false);
        if (!credentialsResponse.IsSuccess)
        {
            return HandleFailedResponse(credentialsResponse, "v1/users/services/credentials", "Failed to get users services credentials", cts);
        }

        var servicesResponse = await servicesTask.ConfigureAwait(false);
        if (!servicesResponse.IsSuccess)
        {
            return HandleFailedResponse(servicesResponse, "v1/users/services", "Failed to get users services", cts);
        }

        // The same token is passed on, so the dedicated servers request is cancelled along with
        // the caller.
        return await BuildAuthenticatedUser(userResponse, credentialsResponse, servicesResponse, cts.Token).ConfigureAwait(false);
    }

    private async Task<CurrentUserResult> BuildAuthenticatedUser(
        CurrentUserApiResponse userResponse,
        ServicesCredentialsApiResponse credentialsResponse,
        UserServicesApiResponse servicesResponse,
        CancellationToken ct)
    {
        var dedicatedIPServers = UserServiceHelper.GetDedicatedIPServers(servicesResponse.UserServices);

        Security.Contracts.Models.Users.Contracts.DedicatedServers.DedicatedServer[] dedicatedServers;
        // Dedicated servers are fetched only when the user holds a dedicated server service; otherwise
        // the list stays empty without a request.
        if (servicesResponse.UserServices.Any(x => x.Service!.Type == ServiceType.DedicatedServer))
        {
            var dedicatedServersResult = await _dedicatedServersApiClient.GetAll(ct).ConfigureAwait(false);
            // Maps the raw API result to the contract DedicatedServer type that User expects.
            dedicatedServers = DedicatedServerMapper.Map(dedicatedServersResult);
        }
        else
        {
            dedicatedServers = [];
        }

        var subscriptions = UserServiceHelper.GetSubscriptions(servicesResponse.UserServices);
        // ServicesCredentials is assumed non-null because the credentials response already
        // reported success.
        var credentials = GetVpnConnectionCredentials(credentialsResponse.ServicesCredentials!);

        // Even when all three responses succeed, an empty or missing UUID gives an OperationFailed
        // result with no User. The dedicated servers request above has already run by this point.
        if (string.IsNullOrEmpty(userResponse.User!.Uuid))
        {
            _logger.LogError("Current user response is missing the required UUID; treating as failed authentication.");
            return FormErrorResult("Current user response missing required UUID", ErrorType.OperationFailed);
        }

        _logger.LogInformation("Returning authenticated user object to the app");
        return new CurrentUserResult
        {
            User = new Security.Contracts.Models.Authentication.User(
                userResponse.User.Id,
                credentials,
                userResponse.User.Username,
                subscriptions,
                userResponse.User.Email,
                [],
                userResponse.User.CreatedAt,
                dedicatedIPServers,
                dedicatedServers,
                userResponse.User.Uuid)
        };
    }

    /// <summary>
    /// Converts the error category with ToApiResultType and returns a result that carries only that
    /// type, with no User.
    /// </summary>
    private CurrentUserResult FormErrorResult(string errorMessage, ErrorType responseError)
    {
        _logger.LogInformation(errorMessage);
        return new CurrentUserResult
        {
            ResultType = responseError.ToApiResultType()
        };
    }

    private CurrentUserResult HandleFailedResponse(
        BaseApiResponse response,
        string endpoint,
        string errorMessage,
        CancellationTokenSource cts)
    {
        // Cancelling here signals the still-pending sibling requests to stop before the error
        // result is returned.
        cts.Cancel();
        return FormErrorResult(
            errorMessage,
            response.ErrorType);
    }


    private static UserVpnCredentials GetVpnConnectionCredentials(Security.Contracts.Models.Users.Contracts.ServicesCredentials servicesCredentials)
    {
        // The password is converted to a SecureString for the VPN credentials, while the username
        // and private key pass through unchanged.
        return new UserVpnCredentials(
            servicesCredentials.Username,
            servicesCredentials.Password.ToSecureString(),
            servicesCredentials.ValsaLiaPrivateKey);
    }
}
