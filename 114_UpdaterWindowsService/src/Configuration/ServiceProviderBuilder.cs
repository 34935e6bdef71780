/*
 * Builds the service's dependency-injection container by chaining three private extension methods
 * over one ServiceCollection and then turning it into a provider. Most services are transient, so
 * each resolve creates a new instance. The diagnostics state, the certificate info and the setup
 * downloader are singletons shared by every resolve. No interface is registered twice, so the
 * order of the Add methods does not change which implementation is returned.
 */
using Flare.Net.Internals;
using Microsoft.Extensions.DependencyInjection;
using BrareVan.Validation.Certificates;
using BrareVan.Validation.FileSigning;
using System;
using UpdaterWindowsService.CrashReporting;
using UpdaterWindowsService.Diagnostics;
using UpdaterWindowsService.Interfaces;
using UpdaterWindowsService.Interfaces.CrashReporting;
using UpdaterWindowsService.Interfaces.Internals;
using UpdaterWindowsService.Interfaces.Internals.IO;
using UpdaterWindowsService.Interfaces.Registry;
using UpdaterWindowsService.Internals;
using UpdaterWindowsService.Internals.IO;
using UpdaterWindowsService.Internals.Registry;
using UpdaterWindowsService.Web.Http;

namespace UpdaterWindowsService.Configuration
{
    public static class ServiceProviderBuilder
    {
        public static IServiceProvider Build()
        {
            // AddCrashReporting is called as a plain method to start the chain, and the others
            // chain as extensions, each returning the same collection.
            return AddCrashReporting(new ServiceCollection())
                .AddProductInstaller()
                .AddOthers()
                .BuildServiceProvider();
        }

        private static IServiceCollection AddProductInstaller(this IServiceCollection collection)
        {
            return collection
                .AddTransient<ISetupLauncher, SetupLauncher>()
                .AddTransient<IProductInstaller, ProductInstaller>();
        }

        private static IServiceCollection AddCrashReporting(this IServiceCollection collection)
        {
            // The registry manager factory in AddOthers resolves ICrashReporter from these
            // registrations when it runs, not when it is registered.
            return collection.AddTransient<IExceptionMessageSanitizer, ExceptionMessageSanitizer>()
                .AddTransient<ICrashReporterClient, BugsnagReporterClient>()
                .AddTransient<ICrashReporter, CrashReporter>()
                .AddSingleton<IDiagnosticsState, DiagnosticsState>();
        }

        private static IServiceCollection AddOthers(this IServiceCollection collection)
        {
            // The registry manager is chosen at each resolve: on Windows it wraps the resolved
            // ICrashReporter, and elsewhere a file-based manager is used. The certificate details
            // are registered as one fixed instance resolvable by type CertificateInfo, and
            // SetupDownloader is built once around the shared Http.Client.
            return collection
                .AddTransient<IRegistryManager>(p => OperatingSystem.IsWindows()
                    ? new RegistryManager(p.GetRequiredService<ICrashReporter>())
                    : new FileRegistryManager())
                .AddSingleton(new CertificateInfo(
                        "6c8460c71705a019f5f78af957a57e55d564fb3a",
                        "lorberel s.a.",
                        "2.5.4.15"))
                .AddTransient<ICertificateVerificator, FileCertificateVerificator>()
                .AddSingleton<ISetupDownloader, SetupDownloader>(_ => new SetupDownloader(Http.Client))
                .AddTransient<IInstaller, InstallerDispatcher>()
                .AddTransient<IFileIO, FileIO>()
                .AddTransient<ITimer, TimerAdapter>();
        }
    }
}
