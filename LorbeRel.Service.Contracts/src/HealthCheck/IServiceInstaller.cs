namespace LorbeRel.Service.HealthCheck;

/// <summary>
/// Installs, starts and repoints Windows services; ServiceInstallerWrapper (LorbeRel.Service) is
/// the Windows implementation.
/// </summary>
public interface IServiceInstaller
{
    bool ServiceIsInstalled(string serviceName);

    void Install(string serviceName, string displayName, string fileName, string group, bool startUp);

    void StartService(string serviceName);

    /// <summary>
    /// False when the binary path could not be changed.
    /// </summary>
    bool ChangeServiceFilePath(string serviceName, string filePath);
}
