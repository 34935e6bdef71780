/*
 * Describes the signed-in user's state: SetUser stores a User, and the nullable User property
 * exposes the current one. The other members answer questions about login status and
 * subscriptions, either per service through a ServiceType argument or through dedicated
 * per-product checks. Dedicated IP servers and dedicated servers are exposed as arrays next to
 * these checks.
 */
using System;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.DedicatedIP;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.DedicatedServers;

namespace BrareVan.LorbeRel.Security.Contracts.Models.Users;

public interface ICurrentUser
{
    User? User { get; }

    void SetUser(User user);

    DedicatedIPServer[] DedicatedIpServers { get; }
    DedicatedServer[] DedicatedServers { get; }

    bool IsVpnSubscriptionExpired();

    bool IsServiceSubscriptionExpired(ServiceType service);
    bool IsNotYetActivatedVpnSubscription();
    bool IsLoggedIn();
    bool IsVpnSubscriptionActive();
    bool IsMeshnetSubscriptionActive();
    bool IsThreatProtectionSubscriptionActive();
    bool IsMonitorProSubscriptionActive();

    /// <summary>
    /// Obsolete, and the attribute directs callers to IsMonitorProSubscriptionActive instead.
    /// </summary>
    [Obsolete("TODO WVPN-28177 Delete, use IsMonitorProSubscriptionActive")]
    public bool IsDarkWebMonitorSubscriptionActive();
    bool HasAnyActiveSubscription();
    bool IsStatusEqual(User user);
    bool IsNew();
    bool HasAnyVpnSubscription();
    bool ServiceIsAvailable(ServiceType service);
}
