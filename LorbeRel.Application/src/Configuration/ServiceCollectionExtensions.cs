using System.IO;
using Caliburn.Micro;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.FendaTo.BridaLia.Interfaces;
using LorbeRel.Application.Lifetime;
using LorbeRel.Application.Services.Affiliates;
using LorbeRel.Application.Services.Analytics;
using LorbeRel.Application.Services.AppLifetime;
using LorbeRel.Application.Services.Deprecation;
using LorbeRel.Application.Services.FeatureConfig;
using LorbeRel.Application.Services.Updates;
using LorbeRel.Application.Services.Web;
using LorbeRel.Core.Interfaces.Affiliates;
using LorbeRel.Core.Interfaces.Application;
using LorbeRel.Core.Interfaces.Deprecation;
using LorbeRel.Core.Interfaces.Events;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Application.Services.Settings;
using LorbeRel.Core.Updates;
using LorbeRel.Application.Services.Instrumentation;
using LorbeRel.Core.Interfaces.Instrumentation;
using LorbeRel.Application.UIServices.Localization;
using LorbeRel.Application.UIServices.Navigation.Dialog;
using LorbeRel.Application.ViewModels.Servers.ServerList.Search;
using LorbeRel.Application.ViewModels.Shell;
using LorbeRel.Application.ViewModels.Tray;
using LorbeRel.Application.Services.Servers;
using LorbeRel.Application.UIServices.MessageBoxes;
using LorbeRel.Core.Interfaces.MessageBoxes;
using LorbeRel.Core.Interfaces.Servers;
using BrareVan.Liberation.Configuration;
using BrareVan.Communication.UpdateService.Interfaces;
using BrareVan.UI.Localization;
using BrareVan.LorbeRel.Security.Contracts.DataConsent;
using LorbeRel.Core.Contracts.Interfaces.Application;
using BrareVan.UI.Localization.Interfaces;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using LorbeRel.Application.UIServices.Shell;
using LorbeRel.Application.ViewModels.Connection.Dashboard.Services.State;
using LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces;
using LorbeRel.Core.Interfaces.Localization;
using LorbeRel.Core.Interfaces.Payments;

namespace LorbeRel.Application.Configuration;

public static class ServiceCollectionExtensions
{
    /// <summary>
    /// The app's own services that the shell and the modules take: the combined container view,
    /// the window manager, the environment, the tray icon, the old title bar and the user's settings.
    /// </summary>
    public static IServiceCollection AddApplication(this IServiceCollection services, IConfiguration configuration) =>
        services
            .AddSingleton<IAppServiceProvider, AppServiceProvider>()
            .AddSingleton<AppWindowManager>()
            .AddSingleton<IAppWindowManager>(sp => sp.GetRequiredService<AppWindowManager>())
            .AddSingleton<IWindowManager>(sp => sp.GetRequiredService<AppWindowManager>())
            .AddSingleton<ILocalizedUrlProvider, LocalizedUrlProvider>()
            .AddSingleton<IOrderPageResolver, LocalizedUrlProvider>()
            .AddSingleton<ILocationNameTranslator, LocationNameTranslator>()
            .AddSingleton<IEnvironmentFacade, EnvironmentFacade>()
            .AddSingleton<IAutomationDataContextProvider, AutomationDataContextProvider>()
            .AddSingleton<IAnalyticsConsentApplier, AnalyticsConsentApplier>()
            .AddSingleton<IDiagnosticsLauncher, DiagnosticsLauncher>()
            .AddSingleton<IFeatureConfigFacade, FeatureConfigFacade>()
            .AddSingleton<ISharedFeatureConfig, SharedFeatureConfigFacade>()
            .AddSingleton<IConnectionFeatureConfig, ConnectionFeatureConfigFacade>()
            .AddSingleton<IRemoteConfigSettingsManager, RemoteConfigSettingsManager>()
            .AddSingleton<IBlockedDomainSettings, RemoteConfigSettingsManager>()
            .AddSingleton<IAppDeprecationService, AppDeprecationService>()
            .AddSingleton<IAffiliatesRepository, AffiliatesRepository>()
            .AddSingleton<IBrowser, Browser>()
            .AddSingleton<IUserCountryProvider, Services.Service.UserCountryProvider>()
            .AddSingleton<ILifeCycleManager, LifeCycleManager>()
            .AddSingleton<IApplicationEvents, ApplicationEvents>()
            .AddSingleton<ISystemEventBus, SystemEventBus>()
            .AddSingleton<IAppUpdateChecker, AppUpdateChecker>()
            .AddSingleton<UpdaterConnection>()
            .AddSingleton<IUpdateServiceIpcClient>(sp => sp.GetRequiredService<UpdaterConnection>().Client)
            .AddSingleton<IProductIpcServer>(sp => sp.GetRequiredService<UpdaterConnection>().Server)
            .AddSingleton<TrayIconViewModel>()
            .AddSingleton<OldTitleBarViewModel>()
            .AddSingleton<IMessageBoxesHandler, MessageBoxesHandler>()
            // The toasts of the shell's notification areas, shown on the UI thread.
            .AddSingleton<BrareVan.UI.Aurora.Controls.Notifications.INotificationManager>(_ =>
                new BrareVan.UI.Aurora.Controls.Notifications.NotificationManager(new BrareVan.UI.Aurora.Controls.Notifications.NotificationsDispatcher()))
            .AddSingleton<IServerUnavailableHandler, ServerUnavailableHandler>()
            .AddSingleton<IStayConnectedToVpnPromptService, StayConnectedToVpnPromptService>()
            .AddSingleton<IUiConnectionParametersBuilder, UiConnectionParametersBuilder>()
            .AddSingleton<IUiConnectionParametersBuilder<IVpnTarget>, UiConnectionParametersBuilder>()
            .AddSingleton<IRecommendedServer, RecommendedServer>()
            .AddSingleton<IConnectionStateService, ConnectionStateService>()
            .AddServicePipes()
            .AddHttpClient()
            .AddTranslations()
            .AddAppSettings(Path.Combine(ApplicationPaths.LocalAppData, "settings", "app.db"))
            .Configure<LorbeRelFeatureConfig>(configuration.GetSection("LorbeRel"))
            .Configure<SharedFeatureConfig>(configuration.GetSection("SharedConfig"))
            .Configure<LorbeRel.Service.Contracts.Models.Settings.ConnectionFeatureConfig>(configuration.GetSection("Connection"))
            .Configure<CustomDnsConfig>(configuration.GetSection("CustomDns"))
            .Configure<BrareVan.LorbeRel.Network.Contracts.Settings.NetworkFeatureConfig>(configuration.GetSection("Network"))
            .Configure<RemoteConfigDto>(configuration)
            .Configure<DedicatedServerSettings>(configuration.GetSection(DedicatedServerSettings.SectionName));
}
