/*
 * Loads a hosted application through the base host's assembly resolver, creates its entry type and
 * runs it, turning the outcomes into exit codes. Initialize must come before ExecuteAsync: it sets
 * up the base host, resolves the entry assembly, checks that the type implements IApplication and
 * stores an instance. ExecuteAsync awaits the guest's InitializeAsync and, depending on the
 * ContinuationOptions it returns, either exits or runs the guest. The guest runs on a dedicated
 * STA thread through ISynchronousApplication, or by awaiting IAsynchronousApplication. Dispose
 * releases the base host's resources, then the guest if it is disposable.
 */
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using Microsoft.Extensions.Logging;
using BrareVan.AppHost.Common.Abstract;
using BrareVan.AppHost.Common.Data;
using BrareVan.AppHost.Core;
using BrareVan.AppHost.Core.Abstract.Hosting;
using BrareVan.AppHost.Core.Abstract.IO;
using BrareVan.AppHost.Core.Abstract.Native;
using BrareVan.AppHost.Core.Configuration;
using BrareVan.AppHost.Core.Exceptions;
using BrareVan.AppHost.Core.Hosting;
using BrareVan.AppHost.Logging.Abstract;

namespace BrareVan.AppHost.Hosting;

internal class ApplicationHost : BaseHost, IApplicationHost
{
    private readonly string _applicationAssemblyName;
    private readonly string _entryClassName;
    private readonly ILogger<ApplicationHost> _logger;
    /// <summary>
    /// This is null until ResolveApplication succeeds and null again after Dispose. While it is
    /// null, ExecuteAsync returns -11.
    /// </summary>
    private IApplication? _application;

    string IApplicationHost.RootPath
    {
        get => RootPath;
    }

    string IApplicationHost.BasePath
    {
        get => BasePath;
    }

    public ApplicationHost(
        Func<AssemblyLocatorOptions, IAssemblyLocator> assemblyLocatorFactory,
        Func<NativeLibraryLocatorOptions, INativeLibraryLocator> nativeLibraryLocatorFactory,
        Func<AssemblyResolverOptions, IAssemblyResolver> assemblyResolverFactory,
        IVersionLocator versionLocator,
        IIoWrapper ioWrapper,
        IWinApiWrapper winApiWrapper,
        IGenericLoggerProvider loggerFactory,
        string applicationAssemblyName,
        string entryClassName)
        : base(assemblyLocatorFactory, nativeLibraryLocatorFactory, assemblyResolverFactory, versionLocator, ioWrapper, winApiWrapper)
    {
        _applicationAssemblyName = applicationAssemblyName;
        _entryClassName = entryClassName;
        _logger = loggerFactory.CreateLogger<ApplicationHost>(this);
    }

    public void Initialize(string[] arguments)
    {
        // Exceptions from either step are not caught here; Launcher's handlers turn them into exit
        // codes.
        InitializeHost(arguments, "HostedApp", false);
        ResolveApplication();
    }

    [UnconditionalSuppressMessage(
        "SingleFile",
        "IL3000:Avoid accessing Assembly file path when publishing as a single file",
        Justification = "This is for hosted application assemblies, not applicable here.")]
    private void ResolveApplication()
    {
        _logger.LogInformation("Resolving hosted application entry point...");

        var entryAssemblyInfo = AssemblyResolver.ResolveAssembly(_applicationAssemblyName);
        _logger.LogInformation("Entry assembly located: {assemblyLocation}", entryAssemblyInfo.Location);

        // The type is looked up by full name in the resolved assembly. A missing type, or one not
        // assignable to IApplication, stops resolution before any instance is created.
        var entryType = entryAssemblyInfo.GetType(_entryClassName)
            ?? throw new ApplicationException("Host application entry type could not be resolved.");
        if (!entryType.IsAssignableTo(typeof(IApplication)))
        {
            throw new ApplicationException("Application entry type does not implement the required interface.");
        }

        // The entry assembly is recorded before the entry type's parameterless constructor runs.
        SetEntryAssembly(entryAssemblyInfo);
        var instance = Activator.CreateInstance(entryType)
            ?? throw new ApplicationException("Unable to create instance of the application entry type.");
        _application = (IApplication)instance;
        _logger.LogInformation("Hosted application entry point resolved.");
    }

    public async Task<int> ExecuteAsync()
    {
        if (_application == null)
        {
            _logger.LogError("Hosted application has not been resolved.");
            return -11;
        }

        try
        {
            _logger.LogInformation("Initializing hosted application...");
            // The guest gets the base host's ProcessedArguments, not the raw arguments passed to
            // Initialize.
            var continuationOption = await _application.InitializeAsync(ProcessedArguments);
            // Abort gives -3 and Stop gives 0. The two run modes return whatever the guest
            // returns.
            switch (continuationOption)
            {
                case ContinuationOptions.Abort:
                    _logger.LogWarning("Hosted application requested abort after initialization.");
                    return -3;
                case ContinuationOptions.Stop:
                    _logger.LogInformation("Hosted application requested exit after initialization.");
                    return 0;
                case ContinuationOptions.Synchronous:
                    _logger.LogInformation("Continuing execution synchronously.");
                    return await RunSynchronously(_application, ProcessedArguments);
                case ContinuationOptions.Asynchronous:
                    _logger.LogInformation("Continuing execution asynchronously.");
                    return await RunAsynchronously(_application, ProcessedArguments);
                default:
                    // An unknown option is thrown here and caught below, so it also yields -2.
                    throw new ArgumentOutOfRangeException(nameof(continuationOption));
            }
        }
        catch (Exception e)
        {
            // Failures from InitializeAsync, from a guest lacking the interface its option asked
            // for, and from the guest's own run all end here as -2.
            _logger.LogCritical(e, "An unhandled exception has occurred while running the hosted application.");
            return -2;
        }
    }

    /// <summary>
    /// Runs the guest's blocking Run on a new STA thread and hands its result or exception back
    /// through a task.
    /// </summary>
    private static async Task<int> RunSynchronously(IApplication application, string[] arguments)
    {
        if (application is not ISynchronousApplication syncApplication)
        {
            throw new GuestApplicationException("Application does not implement the synchronous interface.");
        }

        // RunContinuationsAsynchronously stops the awaiting code from running inline on the guest
        // thread when SetResult or SetException is called, so that thread can finish and be
        // joined.
        var tcs = new TaskCompletionSource<int>(TaskCreationOptions.RunContinuationsAsynchronously);
        var applicationMainThread = new Thread(RunGuestThread) 
        {
            Name = "Hosted Main",
        };
        applicationMainThread.SetApartmentState(ApartmentState.STA);
        applicationMainThread.Start(new ThreadParams(tcs, syncApplication, arguments));

        try
        {
            return await tcs.Task;
        }
        finally
        {
            // Join waits for the guest thread to exit even when the awaited task faults.
            // Completing the task is the thread's last step, so the wait is short.
            applicationMainThread.Join();
        }
    }

    private static void RunGuestThread(object? @params)
    {
        // The argument arrives as an object because that is how Thread's parameterized start
        // delegate passes it.
        var threadParams = (ThreadParams?)@params ?? throw new ArgumentNullException(nameof(@params));
        try
        {
            var returnValue = threadParams.SyncApplication.Run(threadParams.Arguments);
            threadParams.TaskCompletionSource.SetResult(returnValue);
        }
        catch (Exception e)
        {
            // The guest's exception is rethrown when RunSynchronously awaits the task, so it
            // reaches ExecuteAsync's handler.
            threadParams.TaskCompletionSource.SetException(e);
        }
    }

    private static async Task<int> RunAsynchronously(IApplication application, string[] arguments)
    {
        if (application is not IAsynchronousApplication asyncApplication)
        {
            throw new GuestApplicationException("Application does not implement the asynchronous interface.");
        }

        return await asyncApplication.RunAsync(arguments);
    }

    public void Dispose()
    {
        // Base resources are released first, then the guest if it implements IDisposable. Clearing
        // the field makes a later ExecuteAsync return -11.
        DisposeBase();
        if (_application is IDisposable disposable)
        {
            disposable.Dispose();
        }

        _application = null;
    }

    /// <summary>
    /// Bundles what the guest thread needs into the single start argument.
    /// </summary>
    private sealed record ThreadParams(
        TaskCompletionSource<int> TaskCompletionSource,
        ISynchronousApplication SyncApplication,
        string[] Arguments);
}
