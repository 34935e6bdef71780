/*
 * Merges fresh dedicated IP data into the current user and stores it only when something changed.
 * It rebuilds the user from the current values, replacing the DedicatedIP subscriptions and
 * dedicated IP servers. If IsStatusEqual matches it returns false without storing; otherwise it
 * sets the user and returns true.
 */
#nullable enable
using System.Linq;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;

namespace BrareVan.LorbeRel.Security.DedicatedIp;

#nullable enable

public class UserDedicatedIpDataManager : IUserDedicatedIpDataManager
{
    private readonly ICurrentUser _currentUser;

    public UserDedicatedIpDataManager(ICurrentUser currentUser)
    {
        _currentUser = currentUser;
    }

    public bool UpdateDedicatedIPData(DedicatedIPDataResult dedicatedIPDataUpdate)
    {
        var currentUserInfo = _currentUser.User;

        var subscriptions = currentUserInfo.Subscriptions.ToList();

        // A null subscription list keeps the existing ones; a non-null one replaces all
        // DedicatedIP subscriptions, so [other, DedicatedIP A] with update [DedicatedIP B] becomes
        // [other, DedicatedIP B], and an empty update removes them.
        if (dedicatedIPDataUpdate.DedicatedIPSubscriptions is not null)
        {
            subscriptions.RemoveAll(s => s.ServiceType == Security.Contracts.Models.Users.Contracts.ServiceType.DedicatedIP);

            subscriptions.AddRange(dedicatedIPDataUpdate.DedicatedIPSubscriptions);
        }

        var userUpdateRequest = new Security.Contracts.Models.Authentication.User(
            currentUserInfo.Id,
            currentUserInfo.VpnCredentials,
            currentUserInfo.Name,
            subscriptions.ToArray(),
            currentUserInfo.Email,
            currentUserInfo.Purchases,
            currentUserInfo.RegistrationDate,
            dedicatedIPDataUpdate.DedicatedIPServers ?? currentUserInfo.DedicatedIPServers,
            currentUserInfo.DedicatedServers,
            currentUserInfo.Uuid
        );

        if (_currentUser.IsStatusEqual(userUpdateRequest))
        {
            return false;
        }

        _currentUser.SetUser(userUpdateRequest);
        return true;
    }
}
