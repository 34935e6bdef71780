/*
 * Records the logged-in user as the current user each time a UserLoggedIn event is handled;
 * UserLoginService publishes that event after it fetches the user's data, so this is where the
 * session's user gets set.
 */
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Security.Contracts.UserSession;
using BrareVan.LorbeRel.Security.Messages.Login;

namespace BrareVan.LorbeRel.Security.Authentication.Login;

public class NotifyUserLoggedInCommand : IEventHandler<UserLoggedIn>
{
    private readonly ICurrentUserManager _currentUserManager;

    public NotifyUserLoggedInCommand(ICurrentUserManager currentUserManager)
    {
        _currentUserManager = currentUserManager;
    }

    public Task Handle(UserLoggedIn message, CancellationToken cancellationToken)
    {
        _currentUserManager.SetUser(message.User);

        return Task.CompletedTask;
    }
}
