/*
 * Builds the objects that host one application around one static configuration and one IO wrapper,
 * Windows API wrapper, signature validator and logger provider per factory instance.
 * CreateApplicationHost passes ApplicationHost delegates, so the locators and the resolver are
 * built only once the host knows its base path. Every piece built this way shares the same
 * services. The resolver checks assemblies against the configuration's trusted signing
 * certificates.
 */
using BrareVan.AppHost.Abstract.Configuration;
using BrareVan.AppHost.Configuration.HostedApps;
using BrareVan.AppHost.Core.Abstract.Hosting;
using BrareVan.AppHost.Core.Abstract.IO;
using BrareVan.AppHost.Core.Abstract.Native;
using BrareVan.AppHost.Core.Abstract.Signing;
using BrareVan.AppHost.Core.Configuration;
using BrareVan.AppHost.Core.Hosting;
using BrareVan.AppHost.Core.IO;
using BrareVan.AppHost.Core.Native;
using BrareVan.AppHost.Core.Signing;
using BrareVan.AppHost.Hosting;
using BrareVan.AppHost.Logging.Abstract;
using BrareVan.AppHost.Logging.Services;

namespace BrareVan.AppHost.Configuration;

internal class AppHostInstanceFactory : IAppHostInstanceFactory
{
    /// <summary>
    /// Static initializers run before any instance field initializer, so CreateLoggerFactory can
    /// already read this value when a factory is constructed.
    /// </summary>
    private static readonly HostedAppConfiguration HostedAppConfigurationSingleton = CreateHostedAppConfiguration();

    private readonly IIoWrapper _ioWrapper = new DefaultIoWrapper();
    private readonly IWinApiWrapper _winApiWrapper = WinApi.GetWrapper();
    private readonly ISignatureValidator _signatureValidator = new SignatureValidator();
    /// <summary>
    /// One provider per factory. The launcher's logger, the host's logger and each resolver's
    /// logger come from it, and GetLoggerFactory returns this same object.
    /// </summary>
    private readonly IGenericLoggerProvider _loggerProvider = CreateLoggerFactory();

    public HostedAppConfiguration ActiveConfiguration => HostedAppConfigurationSingleton;

    public IApplicationHost CreateApplicationHost(string rootPath, string applicationAssemblyName, string entryClassName)
    {
        // The version locator is built now from the root path. The assembly and native library
        // locators wait for the base path the host works out later.
        var versionLocator = CreateVersionLocator(rootPath);
        return new ApplicationHost(
            assemblyLocatorOptions => CreateAssemblyLocator(assemblyLocatorOptions.BasePath),
            nativeLibraryLocatorFactory => CreateNativeLibraryLocator(nativeLibraryLocatorFactory.BasePath),
            assemblyResolverOptions => CreateAssemblyResolver(assemblyResolverOptions.AssemblyLocator, assemblyResolverOptions.NativeLibraryLocator),
            versionLocator,
            _ioWrapper,
            _winApiWrapper,
            _loggerProvider,
            applicationAssemblyName,
            entryClassName);
    }

    private IAssemblyLocator CreateAssemblyLocator(string basePath)
        => new AssemblyLocator(_ioWrapper, basePath);

    private INativeLibraryLocator CreateNativeLibraryLocator(string basePath)
        => new NativeLibraryLocator(_ioWrapper, basePath);

    /// <summary>
    /// Each call builds a new resolver over the given locators and gives it the active
    /// configuration's trusted certificates to check signatures against.
    /// </summary>
    private IAssemblyResolver CreateAssemblyResolver(
        IAssemblyLocator assemblyLocator,
        INativeLibraryLocator nativeLibraryLocator)
        => new AssemblyResolver(
            assemblyLocator,
            nativeLibraryLocator,
            _signatureValidator,
            ActiveConfiguration.TrustedSigningCertificates,
            _loggerProvider.CreateLogger<AssemblyResolver>());

    /// <summary>
    /// This is public but not declared on the interface. CreateApplicationHost calls it once for
    /// each host.
    /// </summary>
    public IVersionLocator CreateVersionLocator(string rootPath)
        => new VersionLocator(_ioWrapper, rootPath);

    public IGenericLoggerProvider GetLoggerFactory() => _loggerProvider;

    private static IGenericLoggerProvider CreateLoggerFactory()
    {
        // The log file path is fixed once, when the provider is created, from the configuration's
        // logs folder and file name.
        ILogSink logSink = new FileLogSink(GetLogPathForActiveConfiguration());
        return new DefaultLoggerProvider(logSink, AppConsts.MinLogsLevel);
    }

    private static HostedAppConfiguration CreateHostedAppConfiguration()
    {
        return new EvriLixAppConfiguration();
    }

    private static string GetLogPathForActiveConfiguration()
    {
        var config = HostedAppConfigurationSingleton;
        // Example: LocalApplicationData\EvriLix\logs joined with app-2024-05-01-host.log gives the
        // day's log file.
        return Path.Combine(config.LogsPath, config.LogFileName);
    }
}
