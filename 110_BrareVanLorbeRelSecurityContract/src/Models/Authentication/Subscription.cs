/*
 * Immutable description of one subscribed service: its name, its type and optional registration
 * and expiration dates.
 */
using System;
using System.Text.Json.Serialization;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts;

namespace BrareVan.LorbeRel.Security.Contracts.Models.Authentication;

public class Subscription
{
    /// <summary>
    /// System.Text.Json builds instances through this constructor, matching parameters to the
    /// same-named properties, since no property has a setter.
    /// </summary>
    [JsonConstructor]
    public Subscription(string serviceName, DateTime? registrationDate, DateTime? expirationDate, ServiceType serviceType)
    {
        this.ServiceName = serviceName;
        this.ExpirationDate = expirationDate;
        this.RegistrationDate = registrationDate;
        this.ServiceType = serviceType;
    }

    /// <summary>
    /// Names the service after its enum value, so a ServiceType member X gives the ServiceName "X".
    /// </summary>
    public Subscription(DateTime? registrationDate, DateTime? expirationDate, ServiceType serviceType)
        : this(serviceType.ToString(), registrationDate, expirationDate, serviceType)
    {
    }

    public DateTime? ExpirationDate { get; }
    public DateTime? RegistrationDate { get; }
    public ServiceType ServiceType { get; }
    public string ServiceName { get; } // we may receive different service names
}
