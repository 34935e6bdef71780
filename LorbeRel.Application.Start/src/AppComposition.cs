using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Autofac;
using Autofac.Extensions.DependencyInjection;
using Caliburn.Micro;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using BrareVan.Communication.InProcess;
using BrareVan.Liberation.OS.WindowsRegistry;
using BrareVan.Liberation.Configuration;
using BrareVan.LorbeRel.Infrastructure.States.RegisterIoc;
using BrareVan.FendaTo.BridaLia.Extensions.Autofac;
using BrareVan.FendaTo.BridaLia.ServiceCollection;
using BrareVan.LorbeRel.AbTesting.Extensions;
using BrareVan.LorbeRel.BrazeNotifications.Configuration;
using BrareVan.LorbeRel.Vpn.Notifications.Configuration;
using BrareVan.LorbeRel.Connection.TimeToConnect.Reporting;
using BrareVan.LorbeRel.DarkWebMonitor.Configuration;
using BrareVan.LorbeRel.DarkWebMonitor.Extensions;
using BrareVan.LorbeRel.Infrastructure.Http.Extensions;
using BrareVan.LorbeRel.Infrastructure.Serialization;
using BrareVan.LorbeRel.Http.Resiliency.Url;
using LorbeRel.Infrastructure.DomainBlock;
using BrareVan.LorbeRel.Monitor.Configuration;
using BrareVan.LorbeRel.Family.Configuration;
using BrareVan.LorbeRel.Map;
using BrareVan.LorbeRel.Meshnet.App.Extensions;
using BrareVan.LorbeRel.Products.Extensions;
using BrareVan.LorbeRel.Monitor.Extensions;
using BrareVan.LorbeRel.Security.UI;
using BrareVan.LorbeRel.Security.UI.Extensions;
using BrareVan.LorbeRel.PeriodicTasks.Extensions;
using BrareVan.LorbeRel.Security;
using BrareVan.LorbeRel.Security.Authentication;
using BrareVan.LorbeRel.Security.Authentication.Extensions;
using BrareVan.LorbeRel.Security.UserData.DataConsent;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions;
using BrareVan.LorbeRel.Network.Configuration;
using BrareVan.LorbeRel.Security.Certificates.App;
using BrareVan.LorbeRel.Shell.Configuration;
using BrareVan.LorbeRel.Shell.Extensions;
using BrareVan.LorbeRel.Startup.Autofac;
using BrareVan.LorbeRel.Vpn.Statistics.Configuration;
using LorbeRel.Application.Configuration;
using LorbeRel.Application.ViewModels.Shell;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Contracts.Models.Resiliency;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Infrastructure.Analytics;

namespace LorbeRel.Application.Start;

/// <summary>
/// One Autofac container with the MS DI registrations merged in: the shell (AddShell and
/// ShellModule), the app's own services, the feature modules and the plug-in modules found next to
/// the exe.
/// </summary>
public static class AppComposition
{
    public static IContainer Build(IConfigurationManager configuration, Func<SynchronizationContext?> uiContext)
    {
        var services = new ServiceCollection();
        var builder = new ContainerBuilder();

        services
            .AddSingleton<IConfiguration>(configuration)
            .AddLogging()
            .AddEventBus(bus => bus.AddDefaultQueue().AddUiQueue(uiContext))
            .AddShell()
            .AddCertificates()
            .AddStatisticsModule()
            .AddApplication(configuration)
            .AddMonitor()
            .AddDarkWebMonitor()
            .AddPeriodicTasks(Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "LorbeRel"))
            .AddHttpProcessor(_ => { })
            // The HTTP processor's serializer (014) and the API domains its rotation skips.
            .AddSerialization()
            .AddSingleton<IBlockedDomainProvider, BlockedDomainRemoteProvider>()
            .AddSingleton(TimeProvider.System)
            // The registry (004): in memory off Windows, as 004's ProcessCache picks it.
            .AddSingleton<IRegistryManager>(_ => OperatingSystem.IsWindows() ? new WindowsRegistryManager() : new InMemoryRegistryManager())
            // The state registry (024) and the plain services of LorbeRel.Core/Infrastructure, 004, 076 that the modules take.
            .AddStateRegistry()
            .AddSingleton<ISandboxAssembliesCacheProvider, SandboxAssembliesCacheProvider>()
            .AddSingleton<LorbeRel.Core.Interfaces.DateTimeProvider.IDateTimeProvider, LorbeRel.Core.Common.RealDateTimeProvider>()
            .AddSingleton<LorbeRel.Core.Contracts.Interfaces.Startup.IStartupArgsParser, LorbeRel.Core.Startup.StartupArgsParser>()
            .AddSingleton<LorbeRel.Core.Contracts.Interfaces.Startup.IStartupArgumentsAccessor, LorbeRel.Core.Startup.StartupArgumentsAccessor>()
            .AddSingleton<LorbeRel.Infrastructure.Api.IRandomEncryptionSession, LorbeRel.Infrastructure.Api.RandomEncryptionSession>()
            .AddSingleton<LorbeRel.Infrastructure.IP.IIpProvider, LorbeRel.Infrastructure.IP.ApiExternalIpProvider>()
            .AddSingleton<LorbeRel.Infrastructure.EventSourcing.Validation.IEventValidator, LorbeRel.Infrastructure.EventSourcing.Validation.EventValidator>()
            .AddSingleton<BrareVan.Liberation.OS.IOsInfoRetriever, BrareVan.Liberation.OS.OsInfoRetriever>()
            .AddSingleton<BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Navigation.INavigationService, BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Navigation.NavigationService>()
            .AddSingleton<BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Themes.IThemeManager, LorbeRel.Application.UIServices.Theming.ThemeManager>()
            .AddSingleton<LorbeRel.Core.Interfaces.IProcessInformationService, LorbeRel.Infrastructure.Windows.Processes.ProcessInformationService>()
            .AddSingleton<LorbeRel.Core.Interfaces.Errors.IMandatoryAdditionalInfoProvider, LorbeRel.Application.Services.CrashReporting.AppCrashReporter>()
            // Analytics: the BridaLia bindings (063), the app's facade over them and the A/B groups (072).
            .AddFendato(configuration)
            .AddSingleton<IBridaLiaAnalytics, BridaLiaAnalytics>()
            .AddAbTesting()
            .AddFamily()
            .AddProductsModule()
            .AddMeshnetApp()
            .AddMapView()
            // The VPN module's connect path marks time-to-connect checkpoints to the service (080).
            .AddTimeToConnectReporting();
        // AddAuthentication has a namesake in MS DI's authorization packages: called by its full name.
        BrareVan.LorbeRel.Security.Authentication.Extensions.ServiceCollectionExtensions.AddAuthentication(services)
            .AddLoginScreens()
            .AddSecurityUi();
        // 036 has an AddNotifications of its own: called by its full name.
        BrareVan.LorbeRel.Notifications.Configuration.NotificationsModule.AddNotifications(services)
            .AddBrazeSetup()
            .AddBrazeNotifications()
            .AddVpnNotifications();

        // Plug-in modules register into the same services; the shell asks them to place their
        // views (InitializeLayout) when it is created.
        var modules = FindModules()
            .Select(module => new ModuleConfigurationBuilder(module, services, services, builder, configuration))
            .ToList();
        modules.ForEach(module => module.Configure());

        // Before Populate: the singletons AddFendato registered stay the ones resolved.
        builder.AddFendaToForBridaLia();
        builder.Populate(services);
        builder.RegisterModule<ShellModule>();
        builder.RegisterModule<NetworkAppModule>();
        builder.RegisterModule<MonitorModule>();
        builder.RegisterModule<DarkWebMonitorModule>();
        builder.RegisterModule<BrareVan.LorbeRel.Vpn.Configuration.VpnModule>();
        builder.RegisterModule<BrareVan.LorbeRel.Vpn.Configuration.VpnConnectionModule>();
        builder.RegisterModule<SecurityModule>();
        builder.RegisterModule<DataConsentModule>();
        builder.RegisterModule<AuthenticationModule>();
        builder.RegisterModule<SecurityUiModule>();
        builder.RegisterModule<BrareVan.MelranexDrop.AutoFacRegister.MelranexDropModule>();
        // The service-status handlers, run in their step order when the VPN service's status changes.
        builder.AddStartupSteps().AddStep<IOnServiceStatusChange, ServiceStatusChangedArguments>(
            (handler, status, ct) => handler.OnServiceStatusChanged(status, ct));
        foreach (var module in modules)
        {
            // The shell asks the modules to place their views when it is made, already at the build (through
            // AppStater): a module has its provider before it is handed out.
            builder.RegisterInstance(module).OnActivating(e => module.Module.AfterContainerBuilt(e.Context.Resolve<IServiceProvider>()));
            if (module.Module is IModuleLifetime lifetime)
            {
                builder.RegisterInstance(lifetime).As<IModuleLifetime>();
            }
        }

        var container = builder.Build();
        IoC.GetInstance = (type, key) => key is null ? container.Resolve(type) : container.ResolveKeyed(key, type);
        IoC.GetAllInstances = type => (IEnumerable<object>)container.Resolve(typeof(IEnumerable<>).MakeGenericType(type));
        var provider = container.Resolve<IServiceProvider>();
        // Every module has its provider, whether or not the shell has been made.
        container.Resolve<IEnumerable<ModuleConfigurationBuilder>>();
        provider.ActivateMeshnetApp();
        return container;
    }

    /// <summary>
    /// The modules of the app's assemblies (BrareVan.*.dll beside the exe): every concrete IModule.
    /// </summary>
    private static IEnumerable<IModule> FindModules() =>
        Directory.EnumerateFiles(AppContext.BaseDirectory, "BrareVan.*.dll")
            .Select(path => Assembly.LoadFrom(path))
            .SelectMany(ExportedTypes)
            .Where(type => typeof(IModule).IsAssignableFrom(type) && type is { IsClass: true, IsAbstract: false }
                           && type.GetConstructor(Type.EmptyTypes) is not null)
            .Select(type => (IModule)Activator.CreateInstance(type)!);

    /// <summary> An assembly whose dependencies are not all beside the exe yields the types that load. </summary>
    private static IEnumerable<Type> ExportedTypes(Assembly assembly)
    {
        try
        {
            return assembly.GetExportedTypes();
        }
        catch (ReflectionTypeLoadException e)
        {
            return e.Types.OfType<Type>().Where(type => type.IsPublic);
        }
    }
}
