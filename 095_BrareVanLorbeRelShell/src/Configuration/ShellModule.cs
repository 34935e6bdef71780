/*
 * Builds the shell's Autofac registrations. It first pulls in the navigation module, then
 * registers the shell window and its view models, zones, layout, dialog providers, update service,
 * event facade, window controller, UI dispatcher and platform provider through the Singletons()
 * builder. ModuleLogFlusher is registered through its interfaces only. AppStater and
 * StartupModuleNotifier go through the Transients() builder. ShellView gets an activation hook, so
 * window placement tracking starts on the exact window instance the container creates.
 */
using System.Runtime.Versioning;
using Autofac;
using Caliburn.Micro;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.LorbeRel.Shell.Abstractions.Dispatchers;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dialog;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dialog.Common;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Update;
using LorbeRel.Application.Lifetime;
using LorbeRel.Application.Services.Updates.Handlers.Notifications;
using LorbeRel.Application.ViewModels.Shell.ModularZones;
using LorbeRel.Application.ViewModels.Shell.ModularZones.Dialog;
using LorbeRel.Application.ViewModels.Shell.ModularZones.LeapOnboarding;
using LorbeRel.Application.ViewModels.Shell.ModularZones.ProductHub;
using BrareVan.LorbeRel.Shell.Dispatchers;
using BrareVan.LorbeRel.Shell.Navigation.Dialog.Common;
using BrareVan.LorbeRel.Shell.Views;
using BrareVan.LorbeRel.Shell.ViewModels;
using LorbeRel.Shared.Extensions.Autofac;

namespace BrareVan.LorbeRel.Shell.Configuration;

[SupportedOSPlatform("windows7.0")]
public class ShellModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        // NavigationServicesModule is internal, so loading it here is how outside callers get the
        // navigation registrations by registering only ShellModule.
        builder.Modules().Add<NavigationServicesModule>();

        builder.Singletons()
            .Add<ShellView>(c =>
            {
                // Autofac runs OnActivated after it builds ShellView. The handler resolves
                // WindowPlacementTracker from the same context and hands it the new window, so
                // ShellView itself needs no tracker dependency.
                c.OnActivated(s => s.Context.Resolve<WindowPlacementTracker>()
                    .StartTracking(s.Instance));
            })
            .Add<UiDispatcher, IDispatcher>()
            .Add<WindowPlacementTracker>(null, true, true)
            .Add<ShellViewModel, IShellViewModel>(null, true, true)
            .Add<OverlayViewModel>(null, true, true)
            .Add<LeapOnboardingZone, IZone>(asSelf: true, registerAsImmediateDependency: true)
            .Add<SecuritySuiteZone>(registerAsImmediateDependency: true)
            .Add<LayoutManager, ILayoutManager>(registerAsImmediateDependency: true)
            .Add<DialogProvider, IDialogProvider>()
            .Add<CommonDialogProvider, ICommonDialogProvider>()
            .Add<ShellUpdateService, IShellUpdateService>(registerAsImmediateDependency: true)
            .Add<ShellEventFacade, IShellEventFacade>()
            .Add<ShellWindowController, IShellWindowController>()
            .Add<CustomPlatformProvider, IPlatformProvider>();

        // Only AsImplementedInterfaces is given, so the concrete type can't be resolved directly.
        // With no lifetime call, Autofac's default of one instance per dependency applies.
        builder.RegisterType<ModuleLogFlusher>().AsImplementedInterfaces();

        builder.Transients()
            .Add<AppStater>(registerAsImmediateDependency: true)
            .Add<StartupModuleNotifier>(registerAsImmediateDependency: true);
    }
}
