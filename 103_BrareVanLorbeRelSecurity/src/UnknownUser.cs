/*
 * Placeholder account with id 0, fixed unknown credentials and an empty subscription list, which
 * always reports that it is not logged in.
 */
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using LorbeRel.Core.Extensions;
using System;

namespace BrareVan.LorbeRel.Security;

public class UnknownUser : User
{
    public UnknownUser() : base(0, new UserVpnCredentials("unknown", "unknown".ToSecureString(), string.Empty), "Unknown",
        Array.Empty<Subscription>(), "unknown", string.Empty)
    {
    }

    public override bool IsLoggedIn()
    {
        return false;
    }
}
