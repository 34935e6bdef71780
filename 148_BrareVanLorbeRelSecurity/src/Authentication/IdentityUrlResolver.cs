/*
 * Turns login and sign-up requests into an opened browser page. It asks ILoginProcessor for a URL,
 * reports failures as in-process events, and otherwise opens the system browser through IBrowser.
 * ResolveLogin and ResolveRegister follow the same shape, but registration also passes its URL
 * through IOrderPageResolver before opening it. Only login publishes an event when the browser
 * opens. Every outcome is signalled with PublishAndForget, so neither method returns a status for
 * an unsuccessful response; callers learn the result only from the published events.
 */
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Security.Contracts.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Messages.Login;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using BrareVan.LorbeRel.Security.Messages.Login;
using BrareVan.LorbeRel.Shell.Abstractions;
using LorbeRel.Core.Interfaces.Payments;
using System;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Security.Authentication
{
    public class IdentityUrlResolver : IIdentityResolver
    {
        private readonly ILoginProcessor _loginProcessor;
        private readonly IEventFacade _eventFacade;
        private readonly IBrowser _browser;
        private readonly IOrderPageResolver _orderPageResolver;
        private readonly ILogger<IdentityUrlResolver> _logger;

        public IdentityUrlResolver(IBrowser browser,
            IOrderPageResolver orderPageResolver,
            ILoginProcessor loginProcessor,
            IEventFacade eventFacade,
            ILogger<IdentityUrlResolver> logger)
        {
            _browser = browser;
            _orderPageResolver = orderPageResolver;
            _loginProcessor = loginProcessor;
            _eventFacade = eventFacade;
            _logger = logger;
        }

        public async Task ResolveLogin()
        {
            _logger.LogDebug("Resolving initial login URL");

            var loginUrlResponse = await _loginProcessor.ResolveLogin().ConfigureAwait(false);

            if (loginUrlResponse.Success == false)
            {
                _logger.LogWarning("Failed to get initial login URL. API result is [{reason}]", loginUrlResponse.ApiResult);
                // The specific LoginError is published first and the generic
                // LoginFlowInitialUrlIssue second, so listeners can react to the cause and to the
                // flow failure separately. The early return keeps a failed response's unset Url
                // from reaching the browser.
                HandleLoginError(loginUrlResponse);

                _eventFacade.PublishAndForget(new LoginFlowInitialUrlIssue());

                return;
            }

            _logger.LogInformation("Opening browser with login url...");
            // IBrowser.Open reports success as a bool, so each branch publishes its own flow event
            // instead of relying on an exception.
            if (await _browser.Open(loginUrlResponse.Url).ConfigureAwait(false))
            {
                _logger.LogDebug("Browser with login url opened successfully");
                _eventFacade.PublishAndForget(new LoginFlowBrowserOpened());
            }
            else
            {
                _logger.LogWarning("Failed to open browser");
                _eventFacade.PublishAndForget(new LoginFlowBrowserIssue());
            }
        }

        public async Task ResolveRegister()
        {
            var registerUrlResponse = await _loginProcessor.ResolveRegistration().ConfigureAwait(false);

            if (registerUrlResponse.Success == false)
            {
                _logger.LogWarning("Failed to get initial register URL. Reason is [{reason}]", registerUrlResponse.ResultType);
                HandleRegisterError(registerUrlResponse);

                _eventFacade.PublishAndForget(new SignUpFlowInitialUrlIssue());

                return;
            }

            // The response URL is parsed with new Uri, which throws for a relative or malformed
            // string. The Uri returned by the order page resolver, not the raw response URL, is
            // what gets opened.
            Uri url = await _orderPageResolver.GetUpdatedOrderPageUrl(new Uri(registerUrlResponse.Url)).ConfigureAwait(false);

            _logger.LogInformation("Opening browser with register url...");

            // Unlike login, a successful open here is only logged; no opened event is published.
            if (await _browser.Open(url.ToString()).ConfigureAwait(false))
            {
                _logger.LogDebug("Browser with signup url opened successfully");
            }
            else
            {
                _logger.LogWarning("Failed to open browser");
                _eventFacade.PublishAndForget(new SignUpFlowBrowserIssue());
            }
        }

        private void HandleLoginError(LoginResult loginResult)
        {
            // Tags the error as user-originated and carries the processor's ResultType.
            _eventFacade.PublishAndForget(new Messages.Login.LoginError(loginResult.ResultType, LoginErrorOrigin.User));
        }

        private void HandleRegisterError(LoginResult loginResult)
        {
            _eventFacade.PublishAndForget(new UserRegisterError(loginResult.ResultType));
        }
    }
}
