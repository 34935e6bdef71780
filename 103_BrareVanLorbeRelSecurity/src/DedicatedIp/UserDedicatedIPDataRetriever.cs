/*
 * Fetches the current user's services once and extracts the dedicated IP data from them. On
 * failure it logs and returns a result holding only the error mapped to ApiResultType. On success
 * it returns the dedicated IP servers and only the subscriptions whose service type is
 * DedicatedIP, leaving the result type at its default.
 */
#nullable enable
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using BrareVan.LorbeRel.Security.Extensions;
using BrareVan.LorbeRel.Security.UserData.Api;
using BrareVan.LorbeRel.Security.UserData.Helpers;
using System.Linq;
using System.Security.Authentication;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Infrastructure.Extensions;

namespace BrareVan.LorbeRel.Security.DedicatedIp;

#nullable enable
internal class UserDedicatedIPDataRetriever : IUserDedicatedIPDataRetriever
{
    private readonly IUserServicesProvider _userServicesProvider;
    private readonly ILogger<UserDedicatedIPDataRetriever> _logger;

    public UserDedicatedIPDataRetriever(IUserServicesProvider userServicesProvider, ILogger<UserDedicatedIPDataRetriever> logger)
    {
        _userServicesProvider = userServicesProvider;
        _logger = logger;
    }

    public async Task<DedicatedIPDataResult> GetCurrentUserDedicatedIPUpdateData()
    {
        // The request is made with CancellationToken.None, so it cannot be cancelled from here.
        var userServicesResponse = await _userServicesProvider.GetUserServices(CancellationToken.None).ConfigureAwait(false);

        if (!userServicesResponse.IsSuccess)
        {
            _logger.LogInformation("Failed to get dedicated IP update date due to fail in getting users services");

            return new DedicatedIPDataResult()
            {
                ResultType = userServicesResponse.ErrorType.ToApiResultType()
            };
        }

        // The synchronizer reads this result's Success flag and, when it is set, passes the result
        // on to UserDedicatedIpDataManager.
        return new DedicatedIPDataResult()
        {
            DedicatedIPServers = UserServiceHelper.GetDedicatedIPServers(userServicesResponse.UserServices),
            DedicatedIPSubscriptions = UserServiceHelper.GetSubscriptions(userServicesResponse.UserServices)
                .Where(s => s.ServiceType == Security.Contracts.Models.Users.Contracts.ServiceType.DedicatedIP)
                .ToArray()
        };
    }
}
