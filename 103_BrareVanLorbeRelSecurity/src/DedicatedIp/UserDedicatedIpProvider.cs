/*
 * Answers dedicated IP questions about the current user by reading ICurrentUser on each property
 * access, with no cached state.
 */
using BrareVan.LorbeRel.Security.Contracts.DedicatedIp;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.DedicatedIP;

namespace BrareVan.LorbeRel.Security.DedicatedIp;

internal class UserDedicatedIpProvider(ICurrentUser currentUser) : IUserDedicatedIpProvider
{
    /// <summary>
    /// The array length splits the cases: 0 is none, 1 sets both UserHasDedicatedIps and
    /// UserHasOneDedicatedIp, and 2 or more sets UserHasDedicatedIps and
    /// UserHasMultipleDedicatedIps.
    /// </summary>
    public bool UserHasDedicatedIps => UserDedicatedIpServers.Length > 0;

    public bool UserHasOneDedicatedIp => UserDedicatedIpServers.Length == 1;

    public bool UserHasMultipleDedicatedIps => UserDedicatedIpServers.Length > 1;

    public DedicatedIPServer[] UserDedicatedIpServers => currentUser.DedicatedIpServers;

    public bool UserHasDedicatedIpServiceSubscription => currentUser.ServiceIsAvailable(ServiceType.DedicatedIP);

    public bool IsDedicatedIpServiceSubscriptionExpired => currentUser.IsServiceSubscriptionExpired(ServiceType.DedicatedIP);
}
