/*
 * Registers the authentication services into the dependency injection container in one fluent
 * chain. The chain holds singleton and transient bindings from interfaces to implementations,
 * self-and-interface registrations with an explicit lifetime, and six startup view handlers keyed
 * by string names. It also adds a deep-link validator, the "login" deep link and an HTTP token
 * provider. Every call in the chain returns an IServiceCollection, which is what AddAuthentication
 * hands back. Nothing is constructed here: instances are built only when the service provider
 * later resolves a type, using the lifetime recorded for it.
 */
using System.Security.Cryptography;
using Microsoft.Extensions.DependencyInjection;
using MediatR;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Settings;
using BrareVan.Liberation.CredentialManager.Credential;
using BrareVan.LorbeRel.Infrastructure.Http.Extensions;
using BrareVan.LorbeRel.PeriodicTasks;
using BrareVan.LorbeRel.Security.Authentication.Analytics;
using BrareVan.LorbeRel.Security.Authentication.Api;
using BrareVan.LorbeRel.Security.Authentication.Deeplink;
using BrareVan.LorbeRel.Security.Authentication.ErrorsRepository;
using BrareVan.LorbeRel.Security.Authentication.Login;
using BrareVan.LorbeRel.Security.Authentication.Login.ViewModels;
using BrareVan.LorbeRel.Security.Authentication.Logout;
using BrareVan.LorbeRel.Security.Authentication.NotificationCenter;
using BrareVan.LorbeRel.Security.Authentication.Startup;
using BrareVan.LorbeRel.Security.Contracts.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Tokens;
using BrareVan.LorbeRel.Security.Messages.Login;
using BrareVan.LorbeRel.Security.OAuth;
using BrareVan.LorbeRel.Security.Tokens;
using BrareVan.LorbeRel.Security.Tokens.Initialization;
using BrareVan.LorbeRel.Security.Tokens.Renewal;
using BrareVan.LorbeRel.Shell.Abstractions.DeepLinks.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Registration;
using BrareVan.LorbeRel.Shell.Abstractions.Startup.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Infrastructure.Browser;
using LorbeRel.Core.Interfaces.NotificationCenter;
using static LorbeRel.Shared.ServiceCollectionExtensions;

namespace BrareVan.LorbeRel.Security.Authentication.Extensions;

/// <summary>
/// Static holder for AddAuthentication, an extension on IServiceCollection that is called as
/// services.AddAuthentication() during container setup. Among its registrations, "login" is the
/// only deep link added, and its configuration callback turns IgnoreValidation on for that handler.
/// </summary>
public static class ServiceCollectionExtensions
{
    /// <summary>
    /// Registers sign-in, token, logout, start-up and deep-link services. Most are singletons
    /// because they hold shared state such as the error queue, tokens and login state. The login
    /// screens are added by AddLoginScreens (BrareVan.LorbeRel.Security.Login).
    /// </summary>
    public static IServiceCollection AddAuthentication(this IServiceCollection services)
    {
        // The IEventHandler<UserLoggedIn> binding uses a factory that asks the provider for
        // LoginScreenStateWaiter, so event dispatch and direct consumers share one singleton
        // instance. The factory runs at resolution time, which is why it can come before
        // LoginScreenStateWaiter's own registration. AuthenticationErrorsRepository keeps its
        // queue in an instance field, so it needs one shared instance for errors queued by its
        // handlers to be read back by LoginAlertsHandler. Transient types get a new instance per
        // resolution and cannot keep state between resolutions. IAuthentificationResolver is
        // qualified with Contracts.Authentication to select that namespace's interface.
        return services.AddSingleton<IAccessTokenInitializer, AccessTokenInitializer>()
            // Analytics
            .AddSingleton<IAuthAttemptRepository, AuthAttemptRepository>()
            .AddSingleton<IAuthenticationFlowService, AuthenticationFlowService>()
            .AddSingleton<IKillSwitchAuthState, KillSwitchAuthState>()
            .AddSingleton<ILoginNetworkPoller, LoginNetworkPoller>()
            .AddSingleton<ILoginProcessValidation, LoginProcessValidation>()
            .AddSingleton<IEventHandler<UserLoggedIn>>(provider
                    => provider.GetRequiredService<LoginScreenStateWaiter>())
            .AddSingleton<INotificationProcessor, UserLogoutNotificationProcessor>()
            .AddSingleton<IThrottledTokenService, ThrottledTokenService>()
            .AddSingleton<ITokenEventNotifier, TokenEventNotifier>()
            .AddSingleton<ITokenRenewer, TokenRenewer>()
            .AddSingleton<ITokenService, TokenService>()
            .AddSingleton<ITokenStorage, TokenStorage>()
            .AddSingleton<ITokenValidator, TokenValidator>()
            .AddSingleton<IUserLoginService, UserLoginService>()
            .AddSingleton<IUserTokenProvider, PersistentUserTokenProvider>()
            .AddSingleton<IValidAccessTokenProvider, ValidAccessTokenProvider>()
            .AddSingleton<LoginScreenStateWaiter>()
            .AddSingleton<PeriodicTokenRenewer>()
            .AddTransient<Contracts.Authentication.IAuthentificationResolver, AuthentificationResolver>()
            .AddTransient<ICredentialManager, CredentialManager>()
            .AddTransient<ICredentialManagerWrapper, CredentialManagerWrapper>()
            .AddTransient<IBrowserInfoProvider, BrowserInfoProvider>()
            .AddTransient<IIdentityResolver, IdentityUrlResolver>()
            .AddTransient<ILoginProcessor, LoginProcessor>()
            .AddTransient<ILogoutApiClient, LogoutApiClient>()
            .AddTransient<ILorbeRelAuthorizer, LorbeRelAuthorizer>()
            .AddTransient<IOAuthApiClient, OAuthApiClient>()
            .AddTransient<IOAuthChallengeProvider, OAuthChallengeProvider>()
            .AddAsSelfAndImplementedInterfaces<AuthenticationErrorsRepository>(ServiceLifetime.Singleton)
            .AddAsSelfAndImplementedInterfaces<LoginNetworkStateHandler>(ServiceLifetime.Singleton)
            .AddAsSelfAndImplementedInterfaces<LogoutAnalyticsHandler>(ServiceLifetime.Singleton)
            .AddAsSelfAndImplementedInterfaces<LogoutHandler>(ServiceLifetime.Singleton)
            .AddAsSelfAndImplementedInterfaces<NoNetRecoveryWaiter>(ServiceLifetime.Singleton)
            .AddAsSelfAndImplementedInterfaces<NotifyUserLoggedInCommand>(ServiceLifetime.Singleton)
            .AddAsSelfAndImplementedInterfaces<OAuthFlowHandler>(ServiceLifetime.Singleton)
            .AddAsSelfAndImplementedInterfaces<PeriodicTokenRenewalInitializer>(ServiceLifetime.Singleton)
            .AddAsSelfAndImplementedInterfaces<LogoutStartupFlowInitiator>(ServiceLifetime.Transient)
            .AddStartupViewHandler<AuthorizationHandler>("authorization")
            .AddStartupViewHandler<CurrentUserHandler>("current_user")
            .AddStartupViewHandler<InternetCheckHandler>("internet_check")
            .AddStartupViewHandler<LoginScreenHandler>("login_screen")
            .AddStartupViewHandler<LoginScreenNoNetHandler>("login_screen_nonet")
            .AddStartupViewHandler<LoginScreenNoWaitHandler>("login_screen_nowait")
            .AddDeepLinkValidator<UserStateValidator>()
            .AddDeepLink<LoginDeepLinkActionHandler>("login", handler => handler.IgnoreValidation = true)
            .AddTokenProvider<HttpTokenProvider>();
    }
}
