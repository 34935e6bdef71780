/*
 * Points the installed TalbeZo service at its executable and passes a version argument.
 * ReconfigureServiceVersion builds the command line from the folder of the executable that the
 * assemblies cache provider reports. It then checks through the service installer that the service
 * exists, and asks the installer to change the service's file path. Any failure, including an
 * install folder that cannot be resolved, surfaces as a TalbeZoServiceConfiguratorException.
 */
using System.IO;
using Microsoft.Extensions.Logging;
using BrareVan.Liberation.Configuration;
using BrareVan.LorbeRel.Connection.TalbeZo.Exceptions;
using LorbeRel.Service.HealthCheck;

namespace BrareVan.LorbeRel.Connection.TalbeZo;

internal interface ITalbeZoServiceConfigurator
{
    void ReconfigureServiceVersion(string version);
}

internal class TalbeZoServiceConfigurator : ITalbeZoServiceConfigurator
{
    private readonly IServiceInstaller _serviceInstaller;
    private readonly ISandboxAssembliesCacheProvider _assembliesCacheProvider;
    private readonly ILogger<TalbeZoServiceConfigurator> _logger;

    private const string ServiceName = "talbezo";
    private const string ServiceFolderName = "TalbeZo";
    private const string ServiceExeName = "talbezo.exe";

    public TalbeZoServiceConfigurator(
        IServiceInstaller serviceInstaller,
        ISandboxAssembliesCacheProvider assembliesCacheProvider,
        ILogger<TalbeZoServiceConfigurator> logger)
    {
        _serviceInstaller = serviceInstaller;
        _assembliesCacheProvider = assembliesCacheProvider;
        _logger = logger;
    }

    public void ReconfigureServiceVersion(string version)
    {
        // The path is built before the install check, so an unresolvable install folder throws
        // even when the service is not installed.
        string binaryPath = BuildBinaryPath(version);
        if (!_serviceInstaller.ServiceIsInstalled(ServiceName))
        {
            throw new TalbeZoServiceConfiguratorException(
                $"TalbeZo service '{ServiceName}' is not installed.");
        }

        _logger.LogInformation($"Reconfiguring TalbeZo service binary path to: {binaryPath}");

        // The installer reports failure as false, and that result is turned into an exception
        // naming the attempted path.
        if (!_serviceInstaller.ChangeServiceFilePath(ServiceName, binaryPath))
        {
            throw new TalbeZoServiceConfiguratorException(
                $"Failed to reconfigure TalbeZo service binary path to '{binaryPath}'.");
        }
    }

    private string BuildBinaryPath(string version)
    {
        string serviceExePath = GetServiceExePath();
        // The exe path is quoted so spaces in the install folder survive, e.g. "C:\Program
        // Files\X\TalbeZo\talbezo.exe" --version 1.3.3.0.
        return $"\"{serviceExePath}\" --version {version}";
    }

    private string GetServiceExePath()
    {
        // GetDirectoryName returns null for a null or root path, and that case throws instead of
        // building a relative path. For example, an executable at C:\App\lorberel.exe gives
        // C:\App\TalbeZo\talbezo.exe.
        string lorberelInstallFolder = Path.GetDirectoryName(_assembliesCacheProvider.ExecutablePath)
                                      ?? throw new TalbeZoServiceConfiguratorException(
                                          "Could not resolve the LorbeRel install folder.");

        return Path.Combine(lorberelInstallFolder, ServiceFolderName, ServiceExeName);
    }
}
