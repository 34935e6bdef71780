/*
 * Registers the shell's services in the dependency injection container. AddShell chains everything
 * onto one collection: the command factory, the root navigation target with its window activation
 * strategy, shared screens, startup view handlers, deep links and each zone's registrations. The
 * two private helpers group the shared navigation targets and the named startup handlers, so
 * AddShell stays one readable chain.
 */
using Microsoft.Extensions.DependencyInjection;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Registration;
using BrareVan.LorbeRel.Shell.Abstractions.Startup.Extensions;
using BrareVan.LorbeRel.Shell.Dashboard.Extensions;
using BrareVan.LorbeRel.Shell.DeepLinks.Extensions;
using BrareVan.LorbeRel.Shell.Main.Extensions;
using BrareVan.LorbeRel.Shell.Navigation.Extensions;
using BrareVan.LorbeRel.Shell.Settings.Extensions;
using BrareVan.LorbeRel.Shell.Startup.Extensions;
using BrareVan.LorbeRel.Shell.TitleBar.Extensions;
using BrareVan.LorbeRel.Shell.ViewModels;
using BrareVan.LorbeRel.Shell.Views;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Uri;
using BrareVan.LorbeRel.Shell.Navigation.Window.Activation.Strategies;
using BrareVan.UI.Commands.Configuration;
using LorbeRel.Application.UIServices.LeapOnboarding;
using LorbeRel.Application.UIServices.Shell.Startup.Handlers;
using LorbeRel.Application.ViewModels.Loading;
using LorbeRel.Application.ViewModels.Shell.ModularZones.LeapOnboarding;
using LorbeRel.Application.ViewModels.Updates;

namespace BrareVan.LorbeRel.Shell.Extensions;

public static class ServiceCollectionExtensions
{
    /// <summary>
    /// Each extension returns the same collection, so registration follows the order written here.
    /// The command factory gets an empty configuration lambda. The activation strategy is keyed by
    /// the root segment's name, which pairs it with the ShellViewModel navigation root.
    /// </summary>
    public static IServiceCollection AddShell(
        this IServiceCollection services) =>
        services
            .AddCommandFactory(config => { })
            .AddNavigationRoot<ShellViewModel>()
            .AddKeyedTransient<IWindowActivationStrategy, ShellWindowActivationStrategy>(NavigationSegment.Root.Name)
            .AddSharedViewModels()
            .AddStartupViewProcessor()
            .AddDeepLinks()
            .AddHandlers()
            .AddTitlebar()
            .AddDashboard()
            .AddMainZone()
            .AddSettingsZone()
            .AddNavigation();

    /// <summary>
    /// Loading, closing and updating screens are transient navigation targets under fixed names.
    /// The onboarding target takes its key from OnboardingScreenHandler.Target and is configured to
    /// resolve a new LeapOnboardingZone. LeapOnboardingFlow is registered as transient beside it.
    /// </summary>
    private static IServiceCollection AddSharedViewModels(this IServiceCollection services) => services
        .AddTransientNavigationTarget<LoadingViewModel>("Loading")
        .AddTransientNavigationTarget<ClosingViewModel>("Closing")
        .AddTransientNavigationTarget<UpdatingViewModel>("Updating")
        .AddNavigationTarget(OnboardingScreenHandler.Target, target => target.ForViewModel<LeapOnboardingZone>().ResolveNewInstance())
        .AddTransient<LeapOnboardingFlow>();

    /// <summary>
    /// Registers six startup view handlers, each under its own string key, in the order listed.
    /// </summary>
    private static IServiceCollection AddHandlers(this IServiceCollection services) => services
        .AddStartupViewHandler<LoadingScreenHandler>("loading_screen")
        .AddStartupViewHandler<KillSwitchReEnableHandler>("ks_reenable")
        .AddStartupViewHandler<OnboardingVisibilityHandler>("onboarding_visibility")
        .AddStartupViewHandler<OnboardingScreenHandler>("onboarding_screen")
        .AddStartupViewHandler<MainNavigationHandler>("main_navigation")
        .AddStartupViewHandler<DeprecationChecker>("deprecation_check");
}
