/*
 * Immutable account model built through a chain of constructors. The four-argument form derives
 * Email from Name, the six-argument form checks and stores the core fields, and the ten-argument
 * form adds purchases, dedicated servers and a registration date. WithPurchases rebuilds a User
 * through the widest constructor.
 */
using System;
using BrareVan.LorbeRel.Security.Contracts.Extensions;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.DedicatedIP;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.DedicatedServers;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.Purchases;

namespace BrareVan.LorbeRel.Security.Contracts.Models.Authentication;

public class User
{
    /// <summary>
    /// These three arrays stay empty, and RegistrationDate stays null, unless the ten-argument
    /// constructor supplies them.
    /// </summary>
    public Purchase[] Purchases { get; } = Array.Empty<Purchase>();

    public DedicatedIPServer[] DedicatedIPServers { get; } = Array.Empty<DedicatedIPServer>();

    public DedicatedServer[] DedicatedServers { get; } = Array.Empty<DedicatedServer>();

    public User(int id, UserVpnCredentials vpnCredentials, string name, Subscription[] subscriptions, string email, Purchase[] purchases, DateTime? registrationDate, DedicatedIPServer[] dedicatedIPServers, DedicatedServer[] dedicatedServer, string uuid)
        : this(id, vpnCredentials, name, subscriptions, email, uuid)
    {
        this.Purchases = purchases;
        this.RegistrationDate = registrationDate;
        this.DedicatedIPServers = dedicatedIPServers;
        this.DedicatedServers = dedicatedServer;
    }

    public User(int id, UserVpnCredentials vpnCredentials, string name, Subscription[] subscriptions, string email, string uuid)
    {
        // Null credentials or subscriptions throw ArgumentNullException; the other arguments are
        // stored without checks.
        ArgumentNullException.ThrowIfNull(vpnCredentials, nameof(vpnCredentials));
        ArgumentNullException.ThrowIfNull(subscriptions);

        Id = id;
        VpnCredentials = vpnCredentials;
        Name = name;
        Subscriptions = subscriptions;
        Email = email;
        Uuid = uuid;
    }

    public User(int id, UserVpnCredentials vpnCredentials, string name, Subscription[] subscriptions)
        : this(id, vpnCredentials, name, subscriptions, name.IsValidEmail() ? name : string.Empty, string.Empty)
    {
    }

    public int Id { get; }
    public string Uuid { get; }
    public UserVpnCredentials VpnCredentials { get; }
    public string Name { get; }
    public string Email { get; }
    public DateTime? RegistrationDate { get; }
    public Subscription[] Subscriptions { get; }

    public virtual bool IsLoggedIn()
    {
        return true;
    }

    /// <summary>
    /// Returns a new User with only Purchases replaced; the other arrays are shared by reference,
    /// and the result is a plain User even when called on a derived type.
    /// </summary>
    public User WithPurchases(Purchase[] purchases)
    {
        return new User(
            Id,
            VpnCredentials,
            Name,
            Subscriptions,
            Email,
            purchases,
            RegistrationDate,
            DedicatedIPServers,
            DedicatedServers,
            Uuid);
    }
}
