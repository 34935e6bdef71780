/*
 * Starts the login and registration browser flows. Each public entry point records an analytics or
 * developer event and fires an attempt event without awaiting it, then hands over to the identity
 * resolver. Both login paths go through LoginProcedure, which waits for any pending logout to
 * finish, disables the internet kill switch and then resolves the login URL. Registration skips
 * the logout wait but still disables the kill switch before resolving.
 */
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.FendaTo.Core.Interfaces;
using BrareVan.LorbeRel.Security.Authentication.Logout;
using BrareVan.LorbeRel.Security.Contracts.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Messages.Login;
using BrareVan.LorbeRel.Security.Messages.Login;
using LorbeRel.Core.Interfaces.Analytics;

namespace BrareVan.LorbeRel.Security.Authentication.Login;

public class AuthenticationFlowService(
    IEventFacade eventFacade,
    IIdentityResolver identityResolver,
    IKillSwitchAuthState killSwitchAuthState,
    IBridaLiaAnalytics analytics,
    ILogoutHandler logoutHandler,
    IDeveloperAnalytics developerAnalytics,
    ILogger<AuthenticationFlowService> logger) : IAuthenticationFlowService
{
    public async Task OpenLoginBrowser(CancellationToken cancellationToken)
    {
        analytics.ButtonClicked("login_screen", "log_in");
        eventFacade.PublishAndForget(new LoginAttempted(), cancellationToken);

        await LoginProcedure();
    }

    public async Task RetryOpenLoginBrowser()
    {
        // Unlike OpenLoginBrowser, this path passes no cancellation token and records a developer
        // analytics event instead of a button click.
        eventFacade.PublishAndForget(new LoginAttempted());
        developerAnalytics.SendDeveloperAnalyticsEvent("retry_open_login_browser", LogLevel.Information);

        await LoginProcedure();
    }

    public async Task OpenRegisterBrowser(CancellationToken cancellationToken)
    {
        analytics.ButtonClicked("login_screen", "create_account");
        eventFacade.PublishAndForget(new SignUpAttempted(), cancellationToken);
        await killSwitchAuthState.DisableKillSwitch();

        logger.LogInformation("Getting initial register URL");

        await identityResolver.ResolveRegister();
    }

    private async Task LoginProcedure()
    {
        logger.LogInformation("Waiting for user to be fully logged out...");
        // Completes at once if no logout has run; otherwise login waits until the previous logout
        // has finished un-authorizing and removing stored token information.
        await logoutHandler.WaitForFullyLoggedOut();

        // Runs after the logout wait and before the URL is resolved.
        await killSwitchAuthState.DisableKillSwitch();

        logger.LogInformation("Getting initial login URL");

        await identityResolver.ResolveLogin();
    }
}
