/*
 * Exposes read-only facts about a user's dedicated IP access: flags for having any, one or several
 * dedicated IPs, the server array itself, and whether the related service subscription exists or
 * has expired.
 */
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.DedicatedIP;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.DedicatedServers;

namespace BrareVan.LorbeRel.Security.Contracts.DedicatedIp;

public interface IUserDedicatedIpProvider
{
    bool UserHasDedicatedIps { get; }
    bool UserHasOneDedicatedIp { get; }
    bool UserHasMultipleDedicatedIps { get; }
    DedicatedIPServer[] UserDedicatedIpServers { get; }
    bool UserHasDedicatedIpServiceSubscription { get; }
    bool IsDedicatedIpServiceSubscriptionExpired { get; }
}
