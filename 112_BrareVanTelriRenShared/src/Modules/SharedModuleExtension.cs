/*
 * Registers the shared services with a Microsoft dependency-injection container through one
 * extension method. That method calls private helpers for each area (device information, consent,
 * crash reporting, analytics, states and theme), then adds the remaining services directly.
 * Singletons give one instance for the whole run, such as the selected products, the installation
 * result and the cancellation state; transient entries give a new instance on each resolution.
 * Device-information cachers are also exposed as Lazy wrappers, so consumers can put off creating
 * them until first use. The feature config provider is registered once as a concrete singleton and
 * then re-exposed through its interface.
 */
using Microsoft.Extensions.DependencyInjection;
using BrareVan.TelriRen.Shared.Analytics;
using BrareVan.TelriRen.Shared.Analytics.ContextSetter;
using BrareVan.TelriRen.Shared.Analytics.DataConsent;
using BrareVan.TelriRen.Shared.Analytics.DeviceInformation;
using BrareVan.TelriRen.Shared.AppTheme;
using BrareVan.TelriRen.Shared.Browsing;
using BrareVan.TelriRen.Shared.CrashReporting;
using BrareVan.TelriRen.Shared.DeviceInformation;
using BrareVan.TelriRen.Shared.DeviceInformation.Cachers;
using BrareVan.TelriRen.Shared.DeviceInformation.Interfaces;
using BrareVan.TelriRen.Shared.DeviceInformation.Interfaces.Cachers;
using BrareVan.TelriRen.Shared.FeatureConfig;
using BrareVan.TelriRen.Shared.Http;
using BrareVan.TelriRen.Shared.IO;
using BrareVan.TelriRen.Shared.Process;
using BrareVan.TelriRen.Shared.Startup;
using BrareVan.TelriRen.Shared.States;
using BrareVan.TelriRen.Shared.WindowsRegistry;
using System;
using System.Net.Http;

namespace BrareVan.TelriRen.Shared.Modules;

public static class SharedModuleExtension
{
    /// <summary>
    /// Call this once on the collection before building the provider. A second call adds duplicate
    /// registrations, and when the default container resolves a single service, the last
    /// registration wins.
    /// </summary>
    public static void AddSharedServices(this IServiceCollection collection)
    {
        AddDeviceInformation(collection);
        AddDataConsentStore(collection);
        AddCrashReporting(collection);
        AddAnalytics(collection);
        AddStates(collection);
        AddTheme(collection);

        // One HttpClient instance is shared for the run, and every transient consumer that asks
        // for HttpClient gets that same instance.
        _ = collection.AddSingleton<HttpClient>();
        _ = collection.AddTransient<IHttpClientWrapper, HttpClientWrapper>();
        _ = collection.AddTransient<IFileReader, FileReader>();
        _ = collection.AddTransient<IFileWrapper, FileWrapper>();
        // Off Windows the registry is kept in memory, shared by the whole run.
        _ = OperatingSystem.IsWindows()
            ? collection.AddTransient<IRegistryManager, RegistryManager>()
            : collection.AddSingleton<IRegistryManager, InMemoryRegistryManagerAdapter>();
        _ = collection.AddTransient<PopupService.IPopupService, PopupService.PopupService>();
        _ = collection.AddTransient<IDefaultBrowserLauncher, DefaultBrowserLauncher>();
        _ = collection.AddTransient<IProcessLauncher, ProcessLauncher>();

        // States.SelectedProducts here is the type in the States namespace, not the record of the
        // same name in the PopupService namespace.
        _ = collection.AddSingleton<ISelectedProducts, States.SelectedProducts>();
        _ = collection.AddSingleton<IInstallationResult, InstallationResult>();

        // The accessor is one instance shared by every consumer, while a new parser is created on
        // each resolution.
        _ = collection.AddSingleton<IStartupArgumentsAccessor, StartupArgumentsAccessor>();
        _ = collection.AddTransient<IStartupArgsParser, StartupArgsParser>();

        // global:: is needed because the name FeatureConfig would otherwise bind to the imported
        // BrareVan.TelriRen.Shared.FeatureConfig namespace rather than the top-level library
        // namespace.
        _ = collection.AddSingleton<global::FeatureConfig.Abstractions.IFileProvider, FeatureConfigFileProvider>();
        // IFeatureConfig is not registered by this method, so another registration has to supply
        // it; GetService yields null if none does.
        _ = collection.AddSingleton(p => new FeatureConfigProvider(p.GetService<global::FeatureConfig.Abstractions.IFeatureConfig>()));
        // The interface maps to the concrete singleton above, so both types resolve to one
        // instance; mapping the interface straight to the class would create a second one.
        _ = collection.AddSingleton<IFeatureConfigProvider>(p => p.GetService<FeatureConfigProvider>());
    }

    private static void AddTheme(IServiceCollection collection)
    {
        _ = collection.AddSingleton<IThemeManager, ThemeManager>();
        _ = collection.AddTransient<IThemeControllerAdapter, ThemeControllerAdapter>();
        _ = collection.AddTransient<IThemePreferenceProvider, ThemePreferenceProvider>();
    }

    /// <summary>
    /// The sanitizer, the reporter and the crash reporter are shared singletons, and only the
    /// client initializer is created per resolution.
    /// </summary>
    private static void AddCrashReporting(IServiceCollection collection)
    {
        _ = collection.AddSingleton<IBugsnagPayloadSanitizer, BugsnagPayloadSanitizer>();
        _ = collection.AddSingleton<IBugsnagReporter, BugsnagReporter>();
        _ = collection.AddTransient<IBugsnagClientInitializer, BugsnagClientInitializer>();
        _ = collection.AddSingleton<ICrashReporter, CrashReporter>();
    }

    /// <summary>
    /// The cancellation and browser-availability states are singletons, so every resolver sees the
    /// same instance, while the Firefox checker is transient.
    /// </summary>
    private static void AddStates(IServiceCollection collection)
    {
        _ = collection.AddSingleton<IInstallationCancellationState, InstallationCancellationState>();
        _ = collection.AddSingleton<IExtensionBrowserAvailabilityState, ExtensionBrowserAvailabilityState>();
        _ = collection.AddTransient<IFirefoxExtensionInstallationChecker, FirefoxExtensionInstallationChecker>();
    }

    private static void AddAnalytics(IServiceCollection collection)
    {
        _ = collection.AddSingleton<IMooseTrackerWrapper, MooseTrackerWrapper>();
        _ = collection.AddTransient<IInstallerAnalytics, InstallerAnalytics>();
        _ = collection.AddTransient<IDeviceContextSetter, DeviceContextSetter>();
        _ = collection.AddTransient<IDeviceLocationProvider, DeviceLocationProvider>();
        _ = collection.AddTransient<IInstalledRuntimesProvider, InstalledRuntimesProvider>();
    }

    /// <summary>
    /// The cache provider is the only singleton here. Each cacher is transient, so no instance of a
    /// cacher is shared between resolutions. Each cacher is also registered as Lazy&lt;T&gt;, which
    /// creates the cacher only when Value is first read.
    /// </summary>
    private static void AddDeviceInformation(IServiceCollection collection)
    {
        _ = collection.AddSingleton<IDeviceInformationCacheProvider, DeviceInformationCacheProvider>();

        _ = collection.AddTransient<IArchitectureInfoCacher, ArchitectureInfoCacher>();
        _ = collection.AddTransient<ICpuInfoCacher, CpuInfoCacher>();
        _ = collection.AddTransient<IPrivilegesInfoCacher, PrivilegesInfoCacher>();
        _ = collection.AddTransient<IMemoryInfoCacher, MemoryInfoCacher>();
        _ = collection.AddTransient<IStorageInfoCacher, StorageInfoCacher>();
        _ = collection.AddTransient<IBrowserInfoCacher, BrowserInfoCacher>();
        _ = collection.AddTransient<IOsInfoCacher, OsInfoCacher>();

        // serviceProvider is the provider that resolved the Lazy, so the cacher comes from that
        // same provider on first access, as a fresh transient instance for each Lazy.
        _ = collection.AddTransient(serviceProvider => new Lazy<IBrowserInfoCacher>(
            () => serviceProvider.GetRequiredService<IBrowserInfoCacher>()));

        _ = collection.AddTransient(serviceProvider => new Lazy<ICpuInfoCacher>(
            () => serviceProvider.GetRequiredService<ICpuInfoCacher>()));

        _ = collection.AddTransient(serviceProvider => new Lazy<IMemoryInfoCacher>(
            () => serviceProvider.GetRequiredService<IMemoryInfoCacher>()));

        _ = collection.AddTransient(serviceProvider => new Lazy<IStorageInfoCacher>(
            () => serviceProvider.GetRequiredService<IStorageInfoCacher>()));

        _ = collection.AddTransient(serviceProvider => new Lazy<IOsInfoCacher>(
            () => serviceProvider.GetRequiredService<IOsInfoCacher>()));

        _ = collection.AddTransient(serviceProvider => new Lazy<IArchitectureInfoCacher>(
            () => serviceProvider.GetRequiredService<IArchitectureInfoCacher>()));

        _ = collection.AddTransient(serviceProvider => new Lazy<IPrivilegesInfoCacher>(
            () => serviceProvider.GetRequiredService<IPrivilegesInfoCacher>()));
    }

    /// <summary>
    /// The three consent services are all singletons, so each is created once and shared for the
    /// run.
    /// </summary>
    private static void AddDataConsentStore(IServiceCollection collection)
    {
        _ = collection.AddSingleton<IDataConsentStore, DataConsentStore>();
        _ = collection.AddSingleton<IDataConsentSetter, DataConsentSetter>();
        _ = collection.AddSingleton<IRegistryDataConsentService, RegistryDataConsentService>();
    }
}
