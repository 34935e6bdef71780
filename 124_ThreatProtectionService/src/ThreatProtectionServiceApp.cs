/*
 * Builds the dependency-injection container for the privileged protection service, resolves its
 * IPC endpoints and runs the main Service until it finishes, returning a process exit code.
 * MainAsync first rejects unprivileged processes and prepares restricted folders. It then layers
 * an optional JSON remote-config file and a SQLite settings store into one ConfigurationManager,
 * registers every component and builds the provider. After the build it resolves the logger, hooks
 * unhandled-exception reporting, runs settings migrations, publishes the Service under _stopLock
 * so Stop can reach it, and awaits its Run. _logger and _crashReporting are filled in during that
 * sequence, so ReportFatalException falls back to the console if it fires before the logger
 * exists.
 */
using MediatR;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.AppHost.Common.Abstract;
using BrareVan.Communication.Pipes;
using BrareVan.Communication.Pipes.Client;
using BrareVan.Communication.Pipes.Server;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.Infrastructure.Settings.Extensions;
using BrareVan.Infrastructure.Settings.Sqlite.Extensions;
using BrareVan.Infrastructure.Settings.Sqlite.Migrations;
using BrareVan.Liberation.Configuration;
using BrareVan.Liberation.CredentialManager.Credential;
using BrareVan.Liberation.OS.Drivers;
using BrareVan.Liberation.OS.WindowsRegistry;
using BrareVan.FendaTo.AlriTra;
using BrareVan.FendaTo.AlriTra.Extensions;
using BrareVan.FendaTo.AlriTra.Interfaces;
using BrareVan.LorbeRel.Infrastructure.States.Processes.RegisterIoc;
using BrareVan.LorbeRel.Infrastructure.States.RegisterIoc;
using BrareVan.LorbeRel.PeriodicTasks.Extensions;
using BrareVan.Utils.Drivers;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Reflection;
using System.Security.Principal;
using ThreatProtection.Contracts;
using ThreatProtectionService.Api.Ipc;
using ThreatProtectionService.Configuration;
using ThreatProtectionService.Configuration.Settings;
using ThreatProtectionService.Core.Configuration;
using ThreatProtectionService.Core.Helpers;
using ThreatProtectionService.Core.Interfaces;
using ThreatProtectionService.Core.Interfaces.Analytics;
using ThreatProtectionService.Core.Interfaces.CrashReporting;
using ThreatProtectionService.Core.Interfaces.FileMonitor;
using ThreatProtectionService.Core.Interfaces.Power;
using ThreatProtectionService.Core.Interfaces.VulnerabilityDetection;
using ThreatProtectionService.Core.Interfaces.WebMonitor;
using ThreatProtectionService.Domain.Handlers;
using ThreatProtectionService.Domain.Interfaces;
using ThreatProtectionService.Domain.Monitoring;
using ThreatProtectionService.Domain.Services;
using ThreatProtectionService.Domain.Services.FileProtection;
using ThreatProtectionService.Domain.Services.FileProtection.FileMonitor;
using ThreatProtectionService.Infrastructure.Helpers;
using ThreatProtectionService.Domain.Services.VulnerabilityDetection;
using ThreatProtectionService.Domain.Services.WebProtection;
using ThreatProtectionService.Infrastructure;
using ThreatProtectionService.Infrastructure.CrashReporting;
using IBugsnagCrashReporting = ThreatProtectionService.Infrastructure.CrashReporting.IBugsnagCrashReporting;
using ThreatProtectionService.Infrastructure.Diagnostics;
using ThreatProtectionService.Infrastructure.Settings;
using ThreatProtectionService.Core.Interfaces.Token;
using ThreatProtectionService.Infrastructure.Files;
using ThreatProtectionService.Infrastructure.Firefox;
using ThreatProtectionService.Infrastructure.Interfaces;
using ThreatProtectionService.Infrastructure.Pipes;
using ThreatProtectionService.Infrastructure.Power;
using ThreatProtectionService.Infrastructure.Token;
using ThreatProtectionService.Infrastructure.Windows;
using ThreatProtectionService.Infrastructure.WebMonitoring;
using ThreatProtectionService.PrineVan;
using ThreatProtectionService.PrineVan.FileProtection;
using ThreatProtectionService.PrineVan.SystemProtection;
using ThreatProtectionService.PrineVan.WebProtection;
using ThreatProtectionService.Power;
using ThreatProtectionService.Trace;
using BatteryStateProvider = ThreatProtectionService.Infrastructure.Power.BatteryStateProvider;

namespace ThreatProtectionService;

/// <summary>
/// Implements IService with two entry points: Main blocks the caller and RunAsync does not. Both
/// run the same MainAsync sequence, and Stop may arrive before or after that sequence has built the
/// Service.
/// </summary>
public class ThreatProtectionServiceApp : IService
{
    /// <summary>
    /// Returned before any setup when the process is not privileged; it is negative, so it stays
    /// distinct from FatalError (1).
    /// </summary>
    private const int PrivilegeMissing = -101;
    /// <summary>
    /// Returned when resolving or running the service throws, after the exception has been logged
    /// and reported.
    /// </summary>
    private const int FatalError = 1;

    /// <summary>
    /// Upper bound on how long ReportFatalException blocks while waiting for the crash report to be
    /// sent.
    /// </summary>
    private static readonly TimeSpan _fatalReportTimeout = TimeSpan.FromSeconds(5);

    /// <summary>
    /// Guards _service and _stopRequested together, so a Stop racing with service publication in
    /// MainAsync is never lost: either Stop sees _service, or MainAsync sees _stopRequested.
    /// </summary>
    private readonly object _stopLock = new();
    /// <summary>
    /// Stays null until MainAsync resolves Service; while it is null, the null-conditional call in
    /// Stop skips signalling.
    /// </summary>
    private Service? _service;
    /// <summary>
    /// Set by Stop and never cleared; it is read once, when MainAsync publishes _service.
    /// </summary>
    private bool _stopRequested;
    /// <summary>
    /// Stays null until the provider is built; ReportFatalException and the exception handlers
    /// check it and fall back to the console or to doing nothing.
    /// </summary>
    private ILogger? _logger;
    /// <summary>
    /// Set in SetupUnhandledExceptionReporting; each Invoke resolves the container's
    /// crash-reporting singleton.
    /// </summary>
    private Func<ICrashReporting>? _crashReporting;

    public string AppName { get; }

    /// <summary>
    /// Assigned right after the container is built, before anything is resolved from it, and it
    /// stays set even if MainAsync later fails.
    /// </summary>
    internal IServiceProvider? Services { get; private set; }

    public event EventHandler? RequestRestart;

    /// <summary>
    /// Sets process-wide TLS and the sandbox assembly cache during construction, so a failure in
    /// the fallback path of InitializeCLR throws out of the constructor.
    /// </summary>
    public ThreatProtectionServiceApp()
    {
        AppName = "dravirel-threatprotection-service-app";

        InitializeCLR();
    }

    /// <summary>
    /// Returns the same code as Main without blocking the caller.
    /// </summary>
    public Task<int> RunAsync(string[] arguments) => MainAsync(arguments);

    /// <summary>
    /// A stop that comes before the service is built is kept and signalled to it once it is.
    /// </summary>
    public void Stop()
    {
        // The flag write and the _service check form one step under the lock, matching the locked
        // publish-and-check in MainAsync.
        lock (_stopLock)
        {
            _stopRequested = true;
            _service?.SignalStop();
        }
    }

    /// <summary>
    /// GetResult rethrows the exception itself, not an AggregateException; failures before the try
    /// block in MainAsync, such as folder setup or container building, surface here.
    /// </summary>
    public int Main(string[] args) => MainAsync(args).GetAwaiter().GetResult();

    private async Task<int> MainAsync(string[] args)
    {
        // Checked before any folder or ACL work, so an unprivileged run changes nothing on disk.
        if (!Environment.IsPrivilegedProcess)
        {
            Console.WriteLine("Must be privileged to run TP service.");
            return PrivilegeMissing;
        }

        // The trace markers bracket the container build; the matching stop marker follows
        // BuildServiceProvider.
        TPTrace.Log.DIBuildStart();
        IServiceCollection services = new ServiceCollection();
        var configurationManager = new ConfigurationManager();
        // Added before the SQLite source, so for any key that both sources define, the SQLite
        // settings take precedence.
        configurationManager.AddOptionalJsonFile(ApplicationPaths.RemoteConfigFilePath);

        RestrictedDirectory.CreateAdminsAndSystemOnly(ApplicationPaths.ThreatProtectionFolderPath);

        // The directory must exist before GrantUsersReadExecute sets its permissions.
        Directory.CreateDirectory(ApplicationPaths.SettingsPath);

        RestrictedDirectory.GrantUsersReadExecute(ApplicationPaths.SettingsPath);

        RestrictedDirectory.CreateAdminsAndSystemOnly(Infrastructure.PrineVanPaths.DataPath);

        configurationManager.AddSqlite(ApplicationPaths.SettingsPathWithDatabaseName);
        services.BindOptions<RemoteConfigDto>();
        services.BindOptions<ThreatProtectionSettings>();
        services.ConfigureSettings();
        services.AddFeatureConfig(configurationManager);
        // Read once from the combined configuration, and passed by value into the logging setup at
        // registration time.
        var startupLogLevel =
            ServiceLogLevel.Parse(configurationManager.GetSection("ThreatProtectionService")["LogLevel"]);
        // The pipe server grants read and write to the local system account and to any
        // authenticated user, and the client side observes two other pipe names.
        services.AddLogging(builder => ConfigureLogging(builder, startupLogLevel))
            .AddStateRegistry()
            .AddPidStateMonitoring()
            .AddPipeDefaultTrust()
            .AddPipes(new PipeServerSettings
            {
                ServerNamePublic = new PipePublicName(PipeServerNames.ThreatProtectionServiceServerBaseName),
                // Pipe ACLs are Windows-only; elsewhere the pipe is a plain socket.
                AllowedReadWrite = OperatingSystem.IsWindows() ? [
                    new SecurityIdentifier(WellKnownSidType.LocalSystemSid, null),
                    new SecurityIdentifier(WellKnownSidType.AuthenticatedUserSid, null)
                ] : []
            },
            new PipeClientSettings
            {
                PipeNamesObserved =
                [
                    new PipePublicName(PipeServerNames.WindowsServiceServerBaseName),
                    new PipePublicName(PipeServerNames.BridaLiaServerBaseName)
                ]
            });

        // Shares the same ConfigurationManager built above, so every IConfiguration consumer sees
        // both the JSON and the SQLite sources.
        services.AddSingleton<IConfiguration>(c => configurationManager);
        services.AddSingleton<ISettingsReadiness, SettingsReadiness>();
        services.AddSingleton<VulnerabilityDetectionIpc>();
        services.AddSingleton<FileProtectionIpc>();
        services.AddSingleton<global::ThreatProtectionService.Api.Ipc.Settings>();
        services.AddSingleton<WebProtectionIpc>();
        services.AddSingleton<Utilities>();
        services.AddSingleton<WinServiceManagerIpc>();
        // IServeAny resolves to the existing WinServiceManagerIpc singleton, not to a second
        // instance.
        services.AddSingleton<IServeAny>(provider => provider.GetRequiredService<WinServiceManagerIpc>());
        services.AddSingleton<IWebProtection, WebProtectionPrineVan>();
        services.AddSingleton<PrineVanDataDbMigration>();
        services.AddFendatoLight().ConfigureFrom("ThreatProtectionService");
        services.AddPeriodicTasks(ApplicationPaths.ProgramData);

        services.AddSingleton<IBugsnagCrashReporting, BugsnagCrashReporting>();
        // BugsnagCrashReportingClient, AdditionalReportingInfoGatherer, WinServiceInteractor, LibmanglerDbCompatibilityChecker
        // and the TP-side DriverManager stand nowhere and nothing here resolves them: not registered.
        // The registered value is the GetRequiredService method group, so each call resolves the
        // container's ICrashReporting singleton.
        services.AddSingleton<Func<ICrashReporting>>(provider => provider.GetRequiredService<ICrashReporting>);
        // MediatR resolves handlers through this delegate; GetService returns null for
        // unregistered types instead of throwing.
        services.AddSingleton<ServiceFactory>(provider => type => provider.GetService(type));

        services.AddSingleton<IMediator, Mediator>();
        services.AddTransient<IDateTimeCheckHelper, DateTimeCheckHelper>();

        services.AddSingleton<SetTokenHandler>();
        // The notification handler is the same SetTokenHandler singleton that MainAsync resolves
        // eagerly, so one instance handles SetTokenMessage.
        services.AddSingleton<INotificationHandler<Core.Messages.SetTokenMessage>>(provider =>
            provider.GetRequiredService<SetTokenHandler>());
        services.AddSingleton<IProcess, WinProcessWrapper>();
        services.AddSingleton<IFirefoxPoliciesSettings, FirefoxPoliciesSettings>();
        services.AddSingleton<IFileProtection, FileProtection>();
        services.AddSingleton<ISystemScanBatteryGuard, SystemScanBatteryGuard>();
        services.AddSingleton<IVulnerabilityDetection, VulnerabilityDetection>();
        // The three IThreatProtectionService registrations accumulate:
        // IEnumerable<IThreatProtectionService> yields all three forwarded singletons, while a
        // single resolve returns the last one, vulnerability detection.
        services.AddSingleton<IThreatProtectionService>(provider =>
            provider.GetRequiredService<IFileProtection>());
        services.AddSingleton<IThreatProtectionService>(provider =>
            provider.GetRequiredService<IWebProtection>());
        services.AddSingleton<IThreatProtectionService>(provider =>
            provider.GetRequiredService<IVulnerabilityDetection>());
        services.AddSingleton<ISupportedExtensionsHelper, SupportedExtensionsHelper>();
        services.AddSingleton<ICrashReporting, Infrastructure.CrashReporting.CrashReporting>();
        services.AddSingleton<ThreatProtectionServiceLogGetter>();
        services.AddSingleton<IHourlyStatsAggregator, HourlyStatsAggregator>();
        services.AddSingleton<IFeaturesControl, FeaturesControl>();
        services.AddSingleton<PrineVanManager>();
        // Both interfaces forward to one PrineVanManager so token updates and management
        // act on the same object.
        services.AddSingleton<IPrineVanManager>(provider => provider.GetRequiredService<PrineVanManager>());
        services.AddSingleton<IRequireToken>(provider => provider.GetRequiredService<PrineVanManager>());
        services.AddSingleton<IFileProtectionFeature, FileProtectionFeature>();
        services.AddSingleton<IWebProtectionFeature, WebProtectionFeature>();
        services.AddSingleton<ISystemProtectionFeature, SystemProtectionFeature>();
        services.AddSingleton<IFileProtectionCallbackHandler, FileProtectionCallbackHandler>();
        services.AddSingleton<ISystemScanStatusTracker, SystemScanStatusTracker>();
        services.AddSingleton<IPrineVanFeatureStateRegistry, PrineVanFeatureStateRegistry>();
        services.AddSingleton<Service>();

        services.AddTransient<ICurrentProcessDiagnosticsRetriever, CurrentProcessDiagnosticsRetriever>();
        services.AddSingleton<IProcessDiagnosticsLogger, ProcessDiagnosticsLogger>();
        services.AddSingleton<IHealthStatisticsProvider, HealthStatisticsProvider>();
        services.AddSingleton<IDebuggerInit, DebuggerInit>();
        services.AddSingleton<IFile, FileWrapper>();
        services.AddSingleton<IDirectory, DirectoryWrapper>();
        services.AddSingleton<IAnalyticsSettings, AnalyticsSettings>();
        services.AddSingleton<ITokenClient, TokenClient>();
        services.AddSingleton<ITokenIpcClient, TokenIpcClient>();
        services.AddSingleton<ITokenService, TokenService>();
        services.AddSingleton<ICredentialManager, CredentialManager>();
        services.AddSingleton<ICredentialManagerWrapper, CredentialManagerWrapper>();
        services.AddTransient<IDriverInstaller, DriverInstaller>();
        services.AddSingleton<IRegistryManager, WindowsRegistryManager>();
        services.AddSingleton<IDriverLookup, DriverLookup>();
        services.AddSingleton<IWebProtectionHistoryProvider, WebProtectionHistoryProvider>();
        services.AddSingleton<IPipeAvailabilityChecker, PipeAvailabilityChecker>();
        services.AddSingleton<IBridaLiaMonitoring, BridaLiaMonitoring>();
        if (OperatingSystem.IsWindows())
            services.AddSingleton<IPowerManagerAdapter, PowerManagerAdapter>();
        else
            services.AddSingleton<IPowerManagerAdapter, FixedPowerManagerAdapter>();
        services.AddSingleton<IBatteryStateProvider, BatteryStateProvider>();
        // Building the provider constructs nothing yet; singletons are created on first resolve,
        // which is why the IPC types are resolved one by one further down.
        var provider = services.BuildServiceProvider();
        Services = provider;
        TPTrace.Log.DIBuildStop();
        try
        {
            // Resolved first inside the try, so every later failure, including migrations and
            // service resolution, goes through the logger rather than the console.
            _logger = provider.GetRequiredService<ILogger<ThreatProtectionServiceApp>>();
            _logger?.LogDebug("Starting Program.Main()");
            // Hooked before migrations and Run, so unhandled exceptions from this point on are
            // reported.
            SetupUnhandledExceptionReporting(provider);
            // Migration errors are logged and swallowed, so the service still starts even when the
            // settings could not be migrated.
            RunSettingsMigrations(provider);
            // _service is set before Run, so Stop can signal it from here on. A Stop that came
            // earlier is signalled now.
            var service = provider.GetRequiredService<Service>();
            lock (_stopLock)
            {
                _service = service;
                if (_stopRequested)
                    _service.SignalStop();
            }

            // Start Ipc services
            provider.GetRequiredService<VulnerabilityDetectionIpc>();
            provider.GetRequiredService<FileProtectionIpc>();
            provider.GetRequiredService<global::ThreatProtectionService.Api.Ipc.Settings>();
            provider.GetRequiredService<WebProtectionIpc>();
            provider.GetRequiredService<Utilities>();
            provider.GetRequiredService<WinServiceManagerIpc>();
            provider.GetRequiredService<SetTokenHandler>();
            provider.GetRequiredService<ThreatProtectionServiceLogGetter>();
            provider.GetRequiredService<Logging.RuntimeLogLevelController>();
            provider.GetRequiredService<ISystemScanBatteryGuard>();
            // MainAsync completes only after the task returned by Run completes.
            await _service.Run();
        }
        catch (Exception e)
        {
            // Covers exceptions thrown from Run as well as failures to resolve services.
            ReportFatalException(e, "Could not resolve or run the service");

            // The finally block flushes the logs before this value reaches the caller.
            return FatalError;
        }
        finally
        {
            // Writes out what the file sinks still hold before the process exits.
            await Serilog.Log.CloseAndFlushAsync();
        }

        // On normal completion, the exit code is whatever Environment.ExitCode holds, which is 0
        // unless something set it during the run.
        return Environment.ExitCode;
    }

    private void SetupUnhandledExceptionReporting(IServiceProvider provider)
    {
        _crashReporting = provider.GetRequiredService<Func<ICrashReporting>>();

        // Unobserved task faults are only logged; they are not treated as fatal.
        TaskScheduler.UnobservedTaskException += (_, e) =>
            _logger?.LogError(e.Exception, "UnobservedTaskException");

        // Non-Exception throw objects are wrapped so the reporter always receives an Exception;
        // for example, a thrown string becomes an InvalidOperationException whose message contains
        // it.
        AppDomain.CurrentDomain.UnhandledException += (_, e) =>
            ReportFatalException(e.ExceptionObject as Exception ?? new InvalidOperationException($"Non-exception thrown: {e.ExceptionObject}"), "UnhandledDomainException");
    }

    /// <summary>
    /// Logs at Critical, then sends the exception through the crash reporter and waits at most
    /// _fatalReportTimeout. Without a logger it only prints to standard error and sends nothing.
    /// </summary>
    private void ReportFatalException(Exception ex, string message)
    {
        if (_logger is null)
        {
            Console.Error.WriteLine("{0}: {1}", message, ex);
            return;
        }

        _logger.LogCritical(ex, message);

        try
        {
            // Wait gets the timeout so a hung report cannot block shutdown beyond about five
            // seconds. A fault in the send surfaces from Wait as an AggregateException and is
            // caught below.
            _crashReporting?.Invoke().SendException(ex).Wait(_fatalReportTimeout);
        }
        catch (Exception e)
        {
            // A failed report, including a failure to resolve the reporter, is logged here and
            // never escapes, so catch blocks and the domain handler that call this are not
            // interrupted.
            _logger.LogError(e, "Could not report the fatal exception");
        }
    }

    private void RunSettingsMigrations(IServiceProvider provider)
    {
        try
        {
            // If no IMigrationsRunner is registered, GetRequiredService throws, and that is logged
            // the same way as a failed migration.
            provider.GetRequiredService<IMigrationsRunner>().RunMigrations();
        }
        catch (Exception e)
        {
            _logger?.LogErrorReport(e, "Error while executing settings migrations.");
        }
    }

    private static bool UseWebProtectionPrineVan(IServiceProvider provider)
    {
        try
        {
            return provider.GetRequiredService<IOptions<ThreatProtectionFeatureConfig>>().Value.PrineVanWebProtectionEnabled;
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// Registers the runtime level controller and the in-process crash reporter on the logging
    /// builder's own collection, which puts them in the same container; MainAsync later resolves
    /// RuntimeLogLevelController eagerly.
    /// </summary>
    private static void ConfigureLogging(ILoggingBuilder builder, LogLevel logLevel)
    {
        Logging.LorbeRelLogger.AddLorbeRelLogger(builder, logLevel);
        builder.Services.AddSingleton<Logging.RuntimeLogLevelController>();
        builder.Services.AddSingleton<BrareVan.Infrastructure.Logging.InProcess.ICrashReporter,
            Logging.InProcessCrashReporter>();
    }

    private void InitializeCLR()
    {
        TPTrace.Log.SandboxInitializeStart();

        // Enable TLS 1.3 for HTTPS requests
        ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12 | SecurityProtocolType.Tls13;

        // The entry assembly is tried first; the assembly that contains Service is the fallback
        // when GetEntryAssembly returns null.
        Assembly? assembly = Assembly.GetEntryAssembly();
        // An empty path is passed when the main module or its file name is unavailable.
        string executablePath = Process.GetCurrentProcess().MainModule?.FileName ?? string.Empty;
        if (assembly is not null)
        {
            SandboxAssembliesCache.Initialize(assembly, executablePath);
            // The stop marker is emitted here because this early return never reaches the finally
            // block below.
            TPTrace.Log.SandboxInitializeStop();
            return;
        }

        try
        {
            assembly = Assembly.GetAssembly(typeof(Service));
            if (assembly is null)
                throw new InvalidOperationException("Assembly is null.");
            SandboxAssembliesCache.Initialize(assembly, executablePath);
            return;
        }
        catch (Exception e)
        {
            if (_logger == null)
            {
                Console.Error.WriteLine("Could not Initialize SandboxAssembliesCache: {Exception}", e);
            }
            else
            {
                _logger.LogErrorReport(e, "Could not Initialize SandboxAssembliesCache");
            }

            // Rethrown, so a failed cache initialisation makes the constructor fail.
            throw;
        }
        finally
        {
            // Runs on both the fallback success path and the failure path.
            TPTrace.Log.SandboxInitializeStop();
        }
    }
}
