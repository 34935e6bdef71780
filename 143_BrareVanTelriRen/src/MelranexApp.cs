using System;
using System.IO;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using Melranex.Common.Classes;
using Flare.Net;
using Melranex.Common.Interfaces;
using Microsoft.Extensions.DependencyInjection;
using BrareVan.Liberation.Configuration;
using Melranex.Common.Remoting;
using BrareVan.TelriRen.Execution.Startup;
using BrareVan.TelriRen.Helpers;
using BrareVan.TelriRen.Shared;
using BrareVan.TelriRen.Shared.CrashReporting;
using BrareVan.TelriRen.Shared.Logging;

namespace BrareVan.TelriRen;

public class MelranexApp : SingletonMarshalByRefObject, IApplication
{
    /// <summary>
    /// A named mutex without a Global prefix, so the single-copy check applies within the current
    /// session.
    /// </summary>
    private static readonly string _installerMutex = "TelriRenMutex";

    public event EventHandler<AppReadyEventArgs> AppReady;
    public event EventHandler<CheckForUpdatesEventArgs> CheckForUpdates;
    public event EventHandler RequestRestart;

    public MelranexApp()
    {
        AppName = "TelriRen";
        InitializeCLR();
    }

    public int Main(string[] args)
    {
        // The mutex is held for the whole of Run and released when Main returns.
        using var installerMutex = new Mutex(false, _installerMutex, out var createdNew);
        // A non-interactive session is also treated as already running: it focuses the existing
        // window and exits with -1.
        if (!createdNew || !Environment.UserInteractive)
        {
            LogInfo("App already running");
            WindowManager.FocusExistingWindow();
            Environment.ExitCode = -1;
            return Environment.ExitCode;
        }

        return Run(args);
    }

    private int Run(string[] args)
    {
        // Under the custom domain manager, the entry assembly is pointed at this assembly so
        // entry-assembly lookups find it. .NET has no AppDomain managers, so this is .NET Framework only.
#if NETFRAMEWORK
        if (AppDomain.CurrentDomain.DomainManager is CustomAppDomainManager)
        {
            SetEntryAssembly(Assembly.GetExecutingAssembly());
        }
#endif

        IServiceProvider serviceProvider = null;
        try
        {
            // The container is built before the splash screen appears. If building throws, no
            // splash is shown and the exit code is -2.
            serviceProvider = MelranexContainer.Build();
            SplashScreen splashScreen = new SplashScreen(typeof(MelranexApp).Assembly, "Resources/Assets/Images/Splash.png");
            splashScreen.Show(true);
            var app = new App();
            app.InitializeComponent();
            app.ConfigureAppEventLogging(serviceProvider.GetService<ILogger<App>>(), serviceProvider.GetService<ICrashReporter>());
            // The resolver is set before MainWindow is resolved, so anything the window creates
            // through DISource can already use the container.
            global::WizardSteps.DISource.Resolver = type => serviceProvider.GetService(type);

            var mainWindow = serviceProvider.GetService<MainWindow>();

            using (var scope = serviceProvider.CreateScope())
            {
                // Startup actions run to completion on this thread, inside a scope that is
                // disposed before the window shows.
                scope.ServiceProvider.GetService<StartupActionExecutor>().ExecuteStartupActions().GetAwaiter().GetResult();
            }

            mainWindow.Show();
            // This blocks until the application shuts down.
            app.Run();
        }
        catch (Exception e)
        {
            LogError(e, "Failed to launch application");
            Environment.ExitCode = -2;
        }

        return Environment.ExitCode;
    }

    public int Terminate()
    {
        Application.Current.Shutdown();
        return 0;
    }

    public string AppName { get; }

    public Version AppVersion
    {
        get
        {
            return GetAppVersion();
        }
    }

    public void UpdateDownloaded(UpdateEventArgs updateEventArgs)
    {
    }

    public void NoUpdatesFound()
    {
    }

    public void UpdateFound(UpdateEventArgs updateEventArgs)
    {
    }

    public void UpdateInstalled()
    {
    }

    public void UpdateRequiresReboot()
    {
    }

    public void UpdateRequiresAppShutdown(UpdateInfo updateInfo)
    {
    }

    public void UpdateCancelled()
    {
    }

    private void InitializeCLR()
    {
        // Outgoing HTTPS from this process is limited to TLS 1.2.
        ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

        var entry = Assembly.GetEntryAssembly();
        var mainModuleFilePath = System.Diagnostics.Process.GetCurrentProcess().MainModule?.FileName;
        // The entry assembly can be null when this class is hosted by another process. The
        // fallback uses this assembly and also makes it the WPF resource assembly.
        if (entry != null)
        {
            SandboxAssembliesCache.Initialize(entry, mainModuleFilePath);
            return;
        }

        try
        {
            entry = Assembly.GetAssembly(typeof(MelranexApp));
            SandboxAssembliesCache.Initialize(entry, mainModuleFilePath);

            // Set the resource assembly so that the library does not look in .dll specified by config entry
            Application.ResourceAssembly = entry;
        }
        catch (Exception e)
        {
            LogError(e, "Failed to set the resource assembly");
            throw;
        }
    }

#if NETFRAMEWORK
    private static void SetEntryAssembly(Assembly assembly)
    {
        var assemblyQualifiedName = typeof(System.AppDomainManager).AssemblyQualifiedName;
        if (string.IsNullOrEmpty(assemblyQualifiedName))
        {
            return;
        }

        var appDomainManagerType = Type.GetType(assemblyQualifiedName);
        if (appDomainManagerType == null)
        {
            return;
        }

        // If the private field cannot be found, the method returns quietly and the entry assembly
        // stays as it was.
        var entryAssemblyField = appDomainManagerType.GetField("m_entryAssembly",
            BindingFlags.Instance | BindingFlags.NonPublic);
        if (entryAssemblyField == null)
        {
            return;
        }

        entryAssemblyField.SetValue(AppDomain.CurrentDomain.DomainManager, assembly);
    }

#endif

    private static Version GetAppVersion()
    {
        var info =
            System.Diagnostics.FileVersionInfo.GetVersionInfo(SandboxAssembliesCache.EntryAssemblyLocation());

        string version = info.ProductVersion ?? info.FileVersion;
        version = version?.Split(new[] { '-', '+' })[0].Trim();

        // An empty version gives null. A prerelease or build suffix, such as "-beta" in
        // "1.2-beta", is dropped before parsing.
        return !string.IsNullOrEmpty(version) ? new Version(version) : null;
    }

    private static ILogger<App> GetFallBackLogger()
    {
        // A new logger is created on every call. It writes TelriRen.log in the temp folder and is
        // used before the container exists or when it failed.
        return Shared.Logging.FallBackLoggerFactory.FallbackLoggerFactory
            .Create<App>(Path.Combine(Path.GetTempPath(), "TelriRen.log"));
    }

    private static void LogError(Exception e, string message)
    {
        GetFallBackLogger().LogError(e, message);
    }

    private static void LogInfo(string message)
    {
        GetFallBackLogger().LogInformation(message);
    }
}
