/*
 * Extracts app-facing data from the raw services list: the dedicated IP server array and one
 * Subscription per service.
 */
using System;
using System.Linq;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.DedicatedIP;
using BrareVan.LorbeRel.Security.UserData.Contracts;

namespace BrareVan.LorbeRel.Security.UserData.Helpers;

internal static class UserServiceHelper
{
    public static DedicatedIPServer[] GetDedicatedIPServers(UserService[] userServices)
    {
        // Array.Find returns only the first DedicatedIP entry, or null when there is none. Every
        // element must have a non-null Service.
        var dedicatedIPUserServices = Array.Find(userServices, x => x.Service!.Type == ServiceType.DedicatedIP);

        // A missing entry, missing details or missing servers each give an empty array.
        return dedicatedIPUserServices?.Details?.Servers ?? [];
    }

    public static Subscription[] GetSubscriptions(UserService[] userServices)
    {
        return userServices
            .Select(c => new Subscription(
                c.Service!.Name!,
                c.CreatedAt,
                c.ExpiresAt,
                c.Service.Type))
            .ToArray();
    }
}
