using LorbeRel.Core.Extensions;

namespace BrareVan.LorbeRel.Security.Contracts.Models.Authentication;

/// <summary>
/// Provides explicit None implementation for logged in user.
/// </summary>
public class UnknownUser : User
{
    /// <summary>
    /// Placeholder values stand in for the credentials and the name of a user that nobody is logged in as.
    /// </summary>
    public UnknownUser()
        : base(
            0,
            new UserVpnCredentials("unknown", "unknown".ToSecureString(), string.Empty),
            "Unknown",
            [],
            "unknown",
            string.Empty)
    {
    }

    public UnknownUser(string name)
        : base(
            0,
            new UserVpnCredentials("unknown", "unknown".ToSecureString(), string.Empty),
            name,
            [],
            "unknown",
            string.Empty)
    {
    }

    /// <summary>
    /// Always false, whatever name was passed in.
    /// </summary>
    public override bool IsLoggedIn() => false;
}
