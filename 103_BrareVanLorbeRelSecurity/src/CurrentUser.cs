/*
 * Holds the current account and answers subscription questions about it by filtering its
 * Subscription list by ServiceType and comparing each expiration date with the current UTC time.
 * It starts as an UnknownUser until SetUser swaps in another account. Every query reads the User
 * property at call time, so results change right after SetUser. IsStatusEqual compares another
 * User with the held one by email, by whether each has no subscriptions, by subscription type and
 * expiry pairs, and by the dedicated IP and dedicated server lists.
 */
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using User = BrareVan.LorbeRel.Security.Contracts.Models.Authentication.User;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.DedicatedIP;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.DedicatedServers;
using System;
using System.Linq;

namespace BrareVan.LorbeRel.Security
{
    internal class CurrentUser : ICurrentUser
    {
        /// <summary>
        /// Default construction starts with an account that is not logged in and has no
        /// subscriptions.
        /// </summary>
        public CurrentUser() : this(new UnknownUser())
        {
        }

        internal CurrentUser(User user)
        {
            User = user;
        }

        public User User { get; private set; }

        public void SetUser(User user)
        {
            User = user;
        }

        /// <summary>
        /// Expired means no VPN subscription is in date while the account has at least one
        /// subscription of any type. An account with no subscriptions is not expired.
        /// </summary>
        public bool IsVpnSubscriptionExpired()
        {
            return !IsVpnSubscriptionActive() && !IsNew();
        }

        /// <summary>
        /// True only when subscriptions of this type exist and none is in date. With none of the
        /// type it returns false.
        /// </summary>
        public bool IsServiceSubscriptionExpired(ServiceType serviceType)
        {
            var services = ServicesOfType(serviceType);

            if (services.Length != 0)
            {
                return services.All(x => !ServiceIsAvailable(x));
            }

            return false;
        }

        /// <summary>
        /// When there is no VPN entry, the active check is already false, so this is true exactly
        /// when the account has no VPN subscription at all.
        /// </summary>
        public bool IsNotYetActivatedVpnSubscription()
        {
            return !IsVpnSubscriptionActive() && !HasAnyVpnSubscription();
        }

        public bool IsLoggedIn()
        {
            return User.IsLoggedIn();
        }

        public bool IsVpnSubscriptionActive() => this.ServiceIsAvailable(ServiceType.Vpn);

        public bool IsMeshnetSubscriptionActive() => this.ServiceIsAvailable(ServiceType.Meshnet);

        public bool IsThreatProtectionSubscriptionActive() => this.ServiceIsAvailable(ServiceType.ThreatProtection);

        public bool IsMonitorProSubscriptionActive() => this.ServiceIsAvailable(ServiceType.MonitorPro);

        [Obsolete("TODO WVPN-28177 Delete, use IsMonitorProSubscriptionActive")]
        public bool IsDarkWebMonitorSubscriptionActive() => IsMonitorProSubscriptionActive();

        public Subscription[] ServicesOfType(ServiceType serviceType)
        {
            return User.Subscriptions.Where(s => s.ServiceType == serviceType).ToArray();
        }

        /// <summary>
        /// Public overload by type: true if any subscription of that type is in date. The private
        /// overload below does the per-subscription check.
        /// </summary>
        public bool ServiceIsAvailable(ServiceType serviceType)
        {
            return ServicesOfType(serviceType).Any(ServiceIsAvailable);
        }

        /// <summary>
        /// Meshnet entries are skipped, so an account whose only in-date subscription is Meshnet
        /// returns false.
        /// </summary>
        public bool HasAnyActiveSubscription()
        {
            return User
                .Subscriptions
                .Where(x => x.ServiceType != ServiceType.Meshnet)
                .Any(ServiceIsAvailable);
        }

        public bool IsNew()
        {
            return User.Subscriptions.Length == 0;
        }

        public bool HasAnyVpnSubscription() => User.Subscriptions.Any(x => x.ServiceType == ServiceType.Vpn);

        public DedicatedIPServer[] DedicatedIpServers => User.DedicatedIPServers;

        /// <summary>
        /// Servers are exposed only while a dedicated-server subscription is in date; otherwise the
        /// result is an empty array.
        /// </summary>
        public DedicatedServer[] DedicatedServers =>
            this.ServiceIsAvailable(ServiceType.DedicatedServer) ? User.DedicatedServers : Array.Empty<DedicatedServer>();

        public bool IsStatusEqual(User? user) => user is not null && IsUserStatusEqual(user);

        /// <summary>
        /// Strict comparison: an expiration equal to the current UTC instant counts as unavailable.
        /// </summary>
        private static bool ServiceIsAvailable(Subscription subscription)
        {
            return subscription.ExpirationDate > DateTime.UtcNow;
        }

        /// <summary>
        /// Short-circuits in order, so a differing email stops the comparison before the list
        /// checks run.
        /// </summary>
        private bool IsUserStatusEqual(User user) =>
            User.Email.Equals(user.Email) &&
            IsNew() == (user.Subscriptions.Length == 0) &&
            AreCurrentSubscriptionsEqual(user);

        private bool AreCurrentSubscriptionsEqual(User user) =>
            ServicesAreEqual(user) &&
            DedicatedIpsAreEqual(user) &&
            DedicatedServersAreEqual(user);

        /// <summary>
        /// Lengths must match, and every incoming subscription must find a held one with the same
        /// ServiceType and ExpirationDate.
        /// </summary>
        private bool ServicesAreEqual(User otherUser) =>
            otherUser.Subscriptions.Length == User.Subscriptions.Length &&
            otherUser.Subscriptions.All(currentSubscription =>
                User.Subscriptions.Any(cachedSubscription =>
                 cachedSubscription.ServiceType.Equals(currentSubscription.ServiceType)
                && cachedSubscription.ExpirationDate.Equals(currentSubscription.ExpirationDate)));

        private bool DedicatedIpsAreEqual(User otherUser)
        {
            if (User.DedicatedIPServers.Length != otherUser.DedicatedIPServers.Length)
            {
                return false;
            }

            // Both lists are sorted by Id before SequenceEqual, so source order does not matter.
            // Elements are compared with their own Equals.
            return User.DedicatedIPServers.OrderBy(s => s.Id).SequenceEqual(otherUser.DedicatedIPServers.OrderBy(s => s.Id));
        }

        private bool DedicatedServersAreEqual(User otherUser)
        {
            if (User.DedicatedServers.Length != otherUser.DedicatedServers.Length)
            {
                return false;
            }

            // Same approach as the dedicated IP check, but sorted by Uuid.
            return User.DedicatedServers.OrderBy(s => s.Uuid).SequenceEqual(otherUser.DedicatedServers.OrderBy(s => s.Uuid));
        }
    }
}
