/*
 * Placeholder user with id zero, "unknown" credentials and email, a default name of "Unknown" and
 * no subscriptions; IsLoggedIn is always false, and the second constructor sets only the name.
 */
using System;
using LorbeRel.Core.Extensions;

namespace BrareVan.LorbeRel.Security.Contracts.Models.Authentication;

public class UnknownUser : User
{
    public UnknownUser()
        : base(0, new("unknown", "unknown".ToSecureString(), string.Empty), "Unknown",
            Array.Empty<Subscription>(), "unknown")
    {
    }

    public UnknownUser(string name)
        : base(0, new("unknown", "unknown".ToSecureString(), string.Empty), name, Array.Empty<Subscription>(),
            "unknown")
    {
    }

    public override bool IsLoggedIn()
        => false;
}
