/*
 * Starts the network poller when asked to poll for a connection. When the connection comes back,
 * it tries to log the user in and uses the result to decide whether polling goes on.
 * IsPollingForNetwork is set when polling starts and checked before any login attempt, so a
 * restored-connection event that arrives while not polling is ignored.
 */
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Security.Authentication.Startup;
using PropertyChanged;

namespace BrareVan.LorbeRel.Security.Authentication.Login;

public class LoginNetworkStateHandler(
    ILoginNetworkPoller networkPoller,
    IUserLoginService userLoginService,
    ILogger<LoginNetworkStateHandler> logger) : ILoginNetworkStateHandler, IUiEventHandler<InitiatePollingForNetworkConnection>, IEventHandler<InternetConnectionRestored>, INotifyPropertyChanged
{
    public event PropertyChangedEventHandler? PropertyChanged;

    public bool IsPollingForNetwork { get; private set; }

    public async Task Handle(InternetConnectionRestored notification, CancellationToken cancellationToken)
    {
        if (!IsPollingForNetwork)
        {
            logger.LogDebug("Internet connection restored, but skipping login: user is already logged in.");

            return;
        }

        logger.LogDebug("Internet connection restored. Attempting user login...");

        var loginResult = await userLoginService.AttemptUserLogin();
        // Success and PermanentlyLoggedOut end polling; TimedOut and TemporaryFailure start the
        // poller again, which stopped itself before publishing; too many requests and unknown
        // results also end polling.
        switch (loginResult)
        {
            case LoginAttemptResult.Success:
            case LoginAttemptResult.PermanentlyLoggedOut:
                logger.LogDebug("Login process completed with result: {LoginResult}. Stopping network polling.", loginResult);
                IsPollingForNetwork = false;
                break;

            case LoginAttemptResult.TimedOut:
            case LoginAttemptResult.TemporaryFailure:
                logger.LogDebug("Login attempt failed with result: {LoginResult}. Restarting network polling.", loginResult);
                IsPollingForNetwork = true;
                // The poller is already stopped at this point because it stops before publishing
                // the event, so Start runs and subscribes again.
                networkPoller.Start();
                break;

            case LoginAttemptResult.FailedWithTooManyRequests:
                IsPollingForNetwork = false;
                logger.LogDebug("Login attempt failed with result: {LoginResult}. Stopping network polling.", loginResult);
                break;

            default:
                logger.LogDebug("Unexpected login result: {LoginResult}. Stopping network polling as a safety measure.", loginResult);
                IsPollingForNetwork = false;
                break;
        }
    }

    public Task Handle(InitiatePollingForNetworkConnection notification, CancellationToken cancellationToken)
    {
        logger.LogDebug("Started polling for network connection. Trigger source: {NotificationSource}", notification.Source);
        IsPollingForNetwork = true;
        // If the poller is already running, Start only logs and returns, so repeated requests just
        // set the flag again.
        networkPoller.Start();

        return Task.CompletedTask;
    }
}
