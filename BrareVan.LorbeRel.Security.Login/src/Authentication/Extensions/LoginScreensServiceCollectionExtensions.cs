using Microsoft.Extensions.DependencyInjection;
using BrareVan.LorbeRel.Security.Authentication.Login;
using BrareVan.LorbeRel.Security.Authentication.Login.ViewModels;
using BrareVan.LorbeRel.Security.Authentication.Login.ViewModels.Notifications;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Registration;
using static LorbeRel.Shared.ServiceCollectionExtensions;

namespace BrareVan.LorbeRel.Security.Authentication.Extensions;

public static class LoginScreensServiceCollectionExtensions
{
    /// <summary>
    /// The WPF half of AddAuthentication: the login screen (navigation target "Login"), its state
    /// handler, alerts and troubleshooting modal.
    /// </summary>
    public static IServiceCollection AddLoginScreens(this IServiceCollection services)
    {
        return services
            .AddSingleton<ILoginAlertsHandler, LoginAlertsHandler>()
            .AddSingleton<ILoginTroubleshootingModalPresenter, LoginTroubleshootingModalPresenter>()
            .AddTransient<LoginTroubleshootingModalViewModel>()
            .AddAsSelfAndImplementedInterfaces<LoginStateHandler>(ServiceLifetime.Singleton)
            .AddAsSelfAndImplementedInterfaces<LoginViewModel>(ServiceLifetime.Singleton)
            // The singleton above is the screen shown, so it is also the one its event handlers reach.
            .AddNavigationTarget("Login", target => target.ForViewModel<LoginViewModel>().ResolveNewInstance().Unload());
    }
}
