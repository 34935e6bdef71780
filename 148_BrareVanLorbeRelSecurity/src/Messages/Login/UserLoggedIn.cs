/*
 * Immutable in-process event carrying the signed-in User; in AuthAnalyticsHandler it ends attempt
 * tracking and publishes the login.
 */
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;

namespace BrareVan.LorbeRel.Security.Messages.Login;

public readonly struct UserLoggedIn : IBaseEvent
{
    public UserLoggedIn(User user)
    {
        User = user;
    }

    public User User { get; }
}
