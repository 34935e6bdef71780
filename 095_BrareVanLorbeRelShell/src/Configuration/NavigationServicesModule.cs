/*
 * Registers the shell's navigation services with Autofac through the Singletons() builder: history
 * storage, breadcrumb history, view-model disposal, name and type resolution, the dialog services
 * and view-model creation. The name-based INavigationService is registered separately, then
 * wrapped by a logging decorator. ShellModule loads this module.
 */
using System.Runtime.Versioning;
using Autofac;
using RalsaFen.Controls.Controls.Navigation;
using RalsaFen.Controls.History;
using LorbeRel.Shared.Extensions.Autofac;
using BrareVan.LorbeRel.Shell.Dispatchers;
using BrareVan.LorbeRel.Shell.Navigation.Dialog;
using BrareVan.LorbeRel.Shell.Navigation.Disposal;
using BrareVan.LorbeRel.Shell.Navigation.Resolver;
using BrareVan.LorbeRel.Shell.Navigation.ViewModel;
using BrareVan.LorbeRel.Shell.Navigation.Logging;
using BrareVan.LorbeRel.Shell.Navigation;
using LorbeRel.Application.UIServices.Navigation;

namespace BrareVan.LorbeRel.Shell.Configuration;

[SupportedOSPlatform("windows7.0")]
internal class NavigationServicesModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        // The two dialog services pass asImplementedInterfaces and registerAsImmediateDependency
        // rather than naming a single service interface, unlike the other entries.
        builder.Singletons()
            .Add<HistoryRepository, IHistoryRepository>()
            .Add<BreadcrumbHistoryManager, IHistoryManager>()
            .Add<ViewModelDisposer, IViewModelDisposer>()
            .Add<ViewModelResolver, IViewModelResolver>()
            .Add<ViewModelTypeResolver, IViewModelTypeResolver>()
            .Add<DialogService>(asImplementedInterfaces: true, registerAsImmediateDependency: true)
            .Add<CustomDialogService>(asImplementedInterfaces: true, registerAsImmediateDependency: true)
            .Add<ViewModelInstanceCreator, IViewModelInstanceCreator>()
            ;

        // The view-model-name navigation the older screens use, logged on the way through.
        builder.RegisterType<NavigationService>().As<INavigationService>().SingleInstance();
        // Autofac's RegisterDecorator makes every resolve of INavigationService return
        // LoggingNavigationService wrapping NavigationService; removing it drops the logging.
        builder.RegisterDecorator<LoggingNavigationService, INavigationService>();
    }
}
