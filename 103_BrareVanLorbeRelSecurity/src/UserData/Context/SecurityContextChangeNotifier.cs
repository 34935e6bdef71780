/*
 * On each user change, builds a security context from the user's id, name, email, login state and
 * subscriptions, and publishes it as a SecurityContextChanged event. A publish failure is turned
 * into a SecurityContextChangedPublishException by that type's FromPipeError mapper.
 */
using Microsoft.Extensions.Logging;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Startup;
using BrareVan.LorbeRel.Security.Contracts.UserSession.Context;

namespace BrareVan.LorbeRel.Security.UserData.Context;

internal class SecurityContextChangeNotifier : IOnUserChange
{
    private readonly IEventSource _events;
    private readonly ILogger<SecurityContextChangeNotifier> _logger;

    public SecurityContextChangeNotifier(IEventSource events, ILogger<SecurityContextChangeNotifier> logger)
    {
        _events = events;
        _logger = logger;
    }

    public async Task OnUserChanged(User user, CancellationToken cancellationToken)
    {
        var userContext = new UserContext(user.Id, user.Name, user.Email, user.IsLoggedIn());
        var securityContext = new SecurityContext(userContext, user.Subscriptions);

        // Only the login flag is logged; the identity fields stay out of the log.
        _logger.LogInformation("Publishing SecurityContextChanged. IsLoggedIn={IsLoggedIn}", userContext.IsLoggedIn);
        await _events.Publish(
            new SecurityContextChanged(securityContext),
            SecurityContextChangedPublishException.FromPipeError,
            cancellationToken).ConfigureAwait(false);
    }
}
