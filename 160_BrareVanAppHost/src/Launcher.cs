/*
 * Drives one launch. It takes the active configuration and a logger from the factory, logs version
 * and runtime details, and builds the application host for the folder of the running executable.
 * It then initializes and executes that host. LaunchAsync turns failures into exit codes and
 * disposes the host once the launch ends.
 */
using Microsoft.Extensions.Logging;
using BrareVan.AppHost.Abstract.Configuration;
using BrareVan.AppHost.Core;
using BrareVan.AppHost.Core.Abstract.Hosting;
using BrareVan.AppHost.Core.Configuration;
using BrareVan.AppHost.Core.Exceptions;
using System.Diagnostics;
using System.Reflection;

namespace BrareVan.AppHost;

internal class Launcher
{
    private readonly HostedAppConfiguration _configuration;
    private readonly IApplicationHost _appHost;
    private readonly ILogger<Launcher> _logger;

    /// <summary>
    /// Order matters: LogStartup needs the configuration and logger already set. A failure to find
    /// the root path or build the host throws from this constructor, outside LaunchAsync's
    /// handlers.
    /// </summary>
    public Launcher(IAppHostInstanceFactory instanceFactory)
    {
        _configuration = instanceFactory.ActiveConfiguration;
        _logger = instanceFactory.GetLoggerFactory().CreateLogger<Launcher>(this);
        LogStartup();
        var rootPath = GetCurrentRootPath();
        _appHost = instanceFactory.CreateApplicationHost(rootPath, _configuration.AssemblyName, _configuration.EntryClassName);
    }

    public async Task<int> LaunchAsync(string[] arguments)
    {
        // A missing base path gives -10, and a load failure whose inner exception is an invalid
        // signature gives -12. Anything else gives -1. An exit code from ExecuteAsync, including
        // the host's own negative codes, is returned unchanged.
        try
        {
            _logger.LogInformation("Starting up with {count} parameters.", arguments.Length);
            _logger.LogDebug("Startup parameters: \"{@arguments}\"", arguments);

            _appHost.Initialize(arguments);
            var exitCode = await _appHost.ExecuteAsync();

            _logger.LogInformation("Hosted application returned successfully with exit code of `{0}`.", exitCode);
            return exitCode;
        }
        catch (BasePathNotFoundException e)
        {
            _logger.LogCritical(e.Message);
            return -10;
        }
        catch (FileLoadException e) when (e.InnerException is InvalidAssemblySignatureException ex)
        {
            _logger.LogCritical(e, "Assembly `{assemblyName}` has an invalid signature!", ex.AssemblyName.FullName);
            return -12;
        }
        catch (Exception e)
        {
            _logger.LogCritical(e, "An unhandled exception has occurred while launching the hosted application.");
            return -1;
        }
        finally
        {
            // Disposal runs after success and after every handled failure.
            _appHost?.Dispose();
        }
    }

    private void LogStartup()
    {
        _logger.LogInformation(
            "AppHost version `{assemblyVersion}` initializing for `{configurationName}`.",
            Assembly.GetExecutingAssembly().GetName().Version,
            _configuration.Name);

        _logger.LogInformation(
            "Running on `{osVersion}`, runtime platform `{platform}`, CLR version `{clrVersion}`.",
            Environment.OSVersion.VersionString,
            Environment.OSVersion.Platform,
            Environment.Version);
    }

    private static string GetCurrentRootPath()
    {
        // The main module's file is used, so the root is the running executable's folder, not the
        // working directory.
        var metadataLocation = Process.GetCurrentProcess().MainModule?.FileName;
        if(metadataLocation == null)
        {
            throw new ApplicationException("Unable to find image path of the current application.");
        }
        
        var directory = Path.GetDirectoryName(metadataLocation) 
            ?? throw new ApplicationException("Unable to find root path for current application.");
        return directory;
    }
}
