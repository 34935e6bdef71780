/*
 * Answers GetSecurityContext queries on the pub/sub IQuery channel. Each answer is built from the
 * current user at the moment the query arrives. The handler is registered in the constructor and
 * unregistered in Dispose, so it only serves queries between those two calls.
 */
using System;
using System.Threading.Tasks;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.LorbeRel.Security.Contracts.UserSession.Context;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;

namespace BrareVan.LorbeRel.Security.UserData.Context;

internal class SecurityContextQueryHandler : IDisposable
{
    private readonly IQuery _queries;
    private readonly ICurrentUser _currentUser;

    public SecurityContextQueryHandler(IQuery queries, ICurrentUser currentUser)
    {
        _currentUser = currentUser;
        _queries = queries;
        _queries.TryRegister<GetSecurityContext, SecurityContext>(GetSecurityContext);
    }

    private async Task<SecurityContext> GetSecurityContext(GetSecurityContext arg)
    {
        // The user is read inside the task on each query, so every answer shows the latest login
        // state and subscriptions rather than a value captured at startup.
        return await Task.Run(() =>
        {
            User user = _currentUser.User;
            return new SecurityContext(new UserContext(user.Id, user.Name, user.Email, user.IsLoggedIn()),
                user.Subscriptions);
        });
    }

    public void Dispose()
    {
        _queries.Unregister<GetSecurityContext, SecurityContext>();
    }
}
