/*
 * Pairs a user with their subscriptions, and GetSubscription returns the first one whose service
 * name matches case-insensitively, or the default value if none matches.
 */
using System;
using System.Linq;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;

namespace BrareVan.LorbeRel.Security.Contracts.UserSession.Context;

public sealed record SecurityContext(
    UserContext User,
    Subscription[] Subscriptions
)
{
    public Subscription GetSubscription(
        string name
    )
    {
        return Subscriptions.FirstOrDefault(s => string.Equals(s.ServiceName, name, StringComparison.OrdinalIgnoreCase));
    }
}
