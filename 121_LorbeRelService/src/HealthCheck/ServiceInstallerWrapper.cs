/*
 * Adapts the static ServiceInstaller to the IServiceInstaller interface so callers can take the
 * installer as an injected dependency. Each method forwards its arguments unchanged and returns
 * the static call's result, if any.
 */
namespace LorbeRel.Service.HealthCheck
{
    public class ServiceInstallerWrapper : IServiceInstaller
    {
        public ServiceState GetServiceStatus(string serviceName)
        {
            return ServiceInstaller.GetServiceStatus(serviceName);
        }

        public void Install(string serviceName, string displayName, string fileName, string group, bool autoStart)
        {
            ServiceInstaller.Install(serviceName, displayName, fileName, group, autoStart);
        }

        public void InstallAndStart(string serviceName, string displayName, string fileName, string group, bool autoStart)
        {
            ServiceInstaller.InstallAndStart(serviceName, displayName, fileName, group, autoStart);
        }

        public bool ServiceIsInstalled(string serviceName)
        {
            return ServiceInstaller.ServiceIsInstalled(serviceName);
        }

        public void StartService(string serviceName)
        {
            ServiceInstaller.StartService(serviceName);
        }

        public void StopService(string serviceName)
        {
            ServiceInstaller.StopService(serviceName);
        }

        public void Uninstall(string serviceName)
        {
            ServiceInstaller.Uninstall(serviceName);
        }

        /// <summary>
        /// Calls ChangeFilePath despite the different name, and passes its bool result straight
        /// through.
        /// </summary>
        public bool ChangeServiceFilePath(string serviceName, string filePath)
        {
            return ServiceInstaller.ChangeFilePath(serviceName, filePath);
        }
    }
}
