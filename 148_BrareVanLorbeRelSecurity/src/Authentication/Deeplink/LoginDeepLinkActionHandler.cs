/*
 * Handles a deep link that returns from a browser login. The link is first checked by the login
 * process validator, then dispatched on its "status" parameter. A "done" status stores the link's
 * exchange token, asks the authentication resolver to authenticate and, on success, runs the
 * default startup flow. The "error", empty and unrecognised statuses only publish failure events
 * and log. Exceptions raised inside the try in Process are logged as a report with the link
 * desensitized and the default browser named, rather than rethrown.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.ErrorDrain.Types;
using BrareVan.Infrastructure.Logging.Extensions;
using LorbeRel.Infrastructure.Browser;
using BrareVan.LorbeRel.Security.Contracts.Authentication;
using BrareVan.LorbeRel.Shell.Abstractions.DeepLinks;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using LorbeRel.Core.Errors;
using BrareVan.LorbeRel.Shell.Abstractions.DeepLinks.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions.Startup;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Security.Messages.Login;
using LorbeRel.Core.Models.Notifications.Login;
using ExchangeTokenSetError = BrareVan.LorbeRel.Security.Contracts.Messages.Login.ExchangeTokenSetError;

namespace BrareVan.LorbeRel.Security.Authentication.Deeplink
{
    internal class LoginDeepLinkActionHandler : IDeepLinkHandler
    {
        private readonly ILogger<LoginDeepLinkActionHandler> _logger;
        private readonly ILoginProcessValidation _loginProcessValidation;
        private readonly IEventFacade _eventFacade;
        private readonly IRequireExchangeToken _requireExchangeToken;
        private readonly IBrowserInfoProvider _browserChecker;
        private readonly IAuthentificationResolver _authentificationResolver;
        private readonly IStartupViewProcessor _startupViewProcessor;

        public LoginDeepLinkActionHandler(
            ILoginProcessValidation loginProcessValidation,
            IEventFacade eventFacade,
            IRequireExchangeToken requireExchangeToken,
            IBrowserInfoProvider browserChecker,
            IAuthentificationResolver authentificationResolver,
            IStartupViewProcessor startupViewProcessor,
            ILogger<LoginDeepLinkActionHandler> logger)
        {
            _logger = logger;
            _loginProcessValidation = loginProcessValidation;
            _eventFacade = eventFacade;
            _requireExchangeToken = requireExchangeToken;
            _browserChecker = browserChecker;
            _authentificationResolver = authentificationResolver;
            _startupViewProcessor = startupViewProcessor;
        }

        public async Task Process(DeepLink deepLinkAction, CancellationToken ct)
        {
            // Parsed ahead of validation so that events published on any branch, including a
            // rejected link, can carry the action.
            var loginAction = ParseLoginAction(deepLinkAction);
            try
            {
                _logger.LogInformation("Came back from web via deeplink call");

                // With the shown validator, a link is rejected when a user is already logged in or
                // the same URI was already seen. Only the repeated-URI case publishes an expiry
                // event; a logged-in rejection returns silently.
                var result = _loginProcessValidation.Validate(deepLinkAction);
                if (result != LoginProcessValidationResult.CanProcess)
                {
                    if (result == LoginProcessValidationResult.UriExpired)
                    {
                        _eventFacade.PublishAndForget(new DeepLinkUrlExpiredIssue(loginAction));
                    }

                    return;
                }

                // Matching is exact and case-sensitive, so "Done" goes to HandleUnknown. Each
                // handler returns a Task that is awaited here, and only "done" does asynchronous
                // work.
                await (deepLinkAction.GetFirstParameter("status") switch
                {
                    "done" => HandleDone(deepLinkAction, loginAction),
                    "error" => HandleError(deepLinkAction, loginAction),
                    "" or null => HandleEmpty(deepLinkAction, loginAction),
                    _ => HandleUnknown(deepLinkAction, loginAction),
                });
            }
            catch (Exception ex)
            {
                // This also catches the exception rethrown by SetExchangeToken after it has
                // published its own ExchangeTokenSetError event.
                _logger.LogErrorReport(new DeepLinkException(ex.Message,
                    deepLinkAction.Uri.DesensitizeLink(),
                    _browserChecker.GetDefaultBrowser(),
                    ex).StampStackTrace(),
                    "Exception while trying to handle deep link");
            }
        }

        /// <summary>
        /// Publishes the generic "unknown" error plus an authentication failure, and logs a report
        /// whose exception has no inner exception.
        /// </summary>
        private Task HandleUnknown(DeepLink deepLinkAction, LoginAction loginAction)
        {
            var defaultBrowser = _browserChecker.GetDefaultBrowser();
            var desensitized = deepLinkAction.Uri.DesensitizeLink();
            _eventFacade.PublishAndForget(new DeepLinkLoginErrorOccurred("unknown"));
            _eventFacade.PublishAndForget(new AccountAuthenticationFailure(loginAction));
            _logger.LogErrorReport(new DeepLinkException("Unknown deeplink status received", desensitized, defaultBrowser, null)
                .StampStackTrace(),
                "Unknown deeplink status '{Status}' received from browser {DefaultBrowser}",
                    deepLinkAction.GetFirstParameter("status"), defaultBrowser);
            return Task.CompletedTask;
        }

        /// <summary>
        /// The link's "code" parameter is passed through unchanged as the error reason, whatever
        /// value the link carries.
        /// </summary>
        private Task HandleError(DeepLink deepLinkAction, LoginAction loginAction)
        {
            var code = deepLinkAction.GetFirstParameter("code");
            _logger.LogError("Error status received with deep link, code {Code}", code);
            _eventFacade.PublishAndForget(new DeepLinkLoginErrorOccurred(code));
            _eventFacade.PublishAndForget(new AccountAuthenticationFailure(loginAction));
            return Task.CompletedTask;
        }

        /// <summary>
        /// Unlike the other failure paths, this publishes DeepLinkStatusEmptyOrNull instead of
        /// AccountAuthenticationFailure.
        /// </summary>
        private Task HandleEmpty(DeepLink deepLinkAction, LoginAction loginAction)
        {
            _logger.LogError("Empty or null status received with deep link {DesensitizedDeepLink} from browser {DefaultBrowser}",
                deepLinkAction.Uri.DesensitizeLink(), _browserChecker.GetDefaultBrowser());
            _eventFacade.PublishAndForget(new DeepLinkLoginErrorOccurred("empty"));
            _eventFacade.PublishAndForget(new DeepLinkStatusEmptyOrNull(loginAction));
            return Task.CompletedTask;
        }

        private async Task HandleDone(DeepLink deepLinkAction, LoginAction loginAction)
        {
            _eventFacade.PublishAndForget(new LoginInitialized());
            // This publish is awaited before the token is stored, and it is given
            // CancellationToken.None, so cancellation cannot cut it short.
            await _eventFacade.PublishAsync(new DeepLinkLoginActionReturned(loginAction), CancellationToken.None);

            // Resolution still runs when no token was stored. The flag only decides whether a
            // failure below also counts as an exchange token failure.
            var exchangeTokenSaved = SetExchangeToken(deepLinkAction, loginAction);

            var authResult = await _authentificationResolver.ResolveAuthentication();
            if (authResult.Success)
            {
                await _startupViewProcessor.Execute(StartupFlow.Default);
            }
            else
            {
                if (exchangeTokenSaved)
                {
                    // We want to only react to ExchangeTokenResolutionFail type errors,
                    // otherwise if token was expired we'll spam analytics event
                    _eventFacade.PublishAndForget(new ExchangeTokenResolutionFailure(loginAction));
                }

                // The resolver's result type is published as a user-originated login error on
                // every failure, whether or not a token was stored.
                _eventFacade.PublishAndForget(new LoginError(authResult.ResultType, LoginErrorOrigin.User));
                _logger.LogError("Failed to resolve exchange token");
            }
        }

        /// <summary>
        /// Returns true only when a non-empty token was handed to the store. A null or "" value
        /// publishes ExchangeTokenNullOrEmpty and returns false. If reading or storing throws,
        /// ExchangeTokenSetError is published and the exception is rethrown to Process's catch,
        /// which skips authentication.
        /// </summary>
        private bool SetExchangeToken(DeepLink deepLinkAction, LoginAction loginAction)
        {
            try
            {
                var exchangeToken = deepLinkAction.GetFirstParameter("exchange_token");
                if (!string.IsNullOrEmpty(exchangeToken))
                {
                    _requireExchangeToken.SetExchangeToken(exchangeToken);
                    return true;
                }

                _eventFacade.PublishAndForget(new ExchangeTokenNullOrEmpty(loginAction));
                return false;
            }
            catch (Exception)
            {
                _eventFacade.PublishAndForget(new ExchangeTokenSetError(loginAction));
                throw;
            }
        }

        private static LoginAction ParseLoginAction(DeepLink deepLinkAction)
        {
            // The TryParse result is ignored. A missing or unmatched value leaves loginAction at
            // the enum's default value, and matching ignores case.
            Enum.TryParse(deepLinkAction.GetFirstParameter("action"), true, out LoginAction loginAction);
            return loginAction;
        }
    }
}
