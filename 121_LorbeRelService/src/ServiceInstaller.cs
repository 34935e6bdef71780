using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using ServiceControl;
using StandInInstaller = global::ServiceInstaller.StandIn.LocalServiceInstaller;

namespace LorbeRel.Service
{
    /// <summary>
    /// Installs, configures and controls Windows services through the service control manager (advapi32).
    /// Off Windows there is no SCM: the calls go to its stand-in (stubs/ServiceControl, stubs/ServiceInstaller).
    /// </summary>
    public static class ServiceInstaller
    {
        private const int ServiceWin32OwnProcess = 0x10;
        private const uint ServiceNoChange = 0xFFFFFFFF;

        public static bool ServiceIsInstalled(string serviceName)
        {
            if (!OperatingSystem.IsWindows())
                return new StandInInstaller().ServiceIsInstalled(serviceName);
            using var scm = OpenScManager(ScmAccessRights.Connect);
            using var service = OpenService(scm, serviceName, ServiceAccessRights.QueryStatus);
            return !service.IsInvalid;
        }

        public static void Install(string serviceName, string displayName, string fileName, string group, bool autoStart)
        {
            if (!OperatingSystem.IsWindows())
            {
                new StandInInstaller().Install(serviceName, displayName, fileName, group, false);
                return;
            }
            using var scm = OpenScManager(ScmAccessRights.AllAccess);
            using var service = OpenService(scm, serviceName, ServiceAccessRights.AllAccess);
            if (!service.IsInvalid)
                return;
            using var created = CreateService(scm, serviceName, displayName, ServiceAccessRights.AllAccess, ServiceWin32OwnProcess,
                autoStart ? ServiceBootFlag.AutoStart : ServiceBootFlag.DemandStart, ServiceError.Normal, fileName, group,
                IntPtr.Zero, null, null, null);
            if (created.IsInvalid)
                throw new Win32Exception(Marshal.GetLastWin32Error(), $"Failed to install service {serviceName}.");
        }

        public static void InstallAndStart(string serviceName, string displayName, string fileName, string group, bool autoStart)
        {
            Install(serviceName, displayName, fileName, group, autoStart);
            StartService(serviceName);
        }

        public static void Uninstall(string serviceName)
        {
            if (!OperatingSystem.IsWindows())
                throw new PlatformNotSupportedException("The service control manager stand-in does not remove services.");
            StopService(serviceName);
            using var scm = OpenScManager(ScmAccessRights.AllAccess);
            using var service = OpenService(scm, serviceName, ServiceAccessRights.AllAccess);
            if (service.IsInvalid)
                throw new InvalidOperationException($"Service {serviceName} is not installed.");
            if (!DeleteService(service))
                throw new Win32Exception(Marshal.GetLastWin32Error(), $"Could not delete service {serviceName}.");
        }

        public static void StartService(string serviceName)
        {
            using var controller = ServiceControllers.Open(serviceName);
            if (controller.Status != ServiceControllerStatus.Running)
                controller.Start();
        }

        public static void StopService(string serviceName)
        {
            using var controller = ServiceControllers.Open(serviceName);
            if (controller.Status != ServiceControllerStatus.Stopped)
                controller.Stop();
        }

        public static ServiceState GetServiceStatus(string serviceName)
        {
            if (!ServiceIsInstalled(serviceName))
                return ServiceState.NotFound;
            using var controller = ServiceControllers.Open(serviceName);
            return (ServiceState)(int)controller.Status;
        }

        public static bool ChangeFilePath(string serviceName, string filePath)
        {
            if (!OperatingSystem.IsWindows())
                return new StandInInstaller().ChangeServiceFilePath(serviceName, filePath);
            return ChangeConfig(serviceName, ServiceNoChange, filePath);
        }

        public static void ChangeStartType(string serviceName, bool autoStart)
        {
            if (!OperatingSystem.IsWindows())
                return;
            if (!ChangeConfig(serviceName, (uint)(autoStart ? ServiceBootFlag.AutoStart : ServiceBootFlag.DemandStart), null))
                throw new Win32Exception(Marshal.GetLastWin32Error(), $"Could not change the start type of {serviceName}.");
        }

        private static bool ChangeConfig(string serviceName, uint startType, string? filePath)
        {
            using var scm = OpenScManager(ScmAccessRights.Connect);
            using var service = OpenService(scm, serviceName, ServiceAccessRights.ChangeConfig);
            return !service.IsInvalid &&
                ChangeServiceConfig(service, ServiceNoChange, startType, ServiceNoChange, filePath, null, IntPtr.Zero, null, null, null, null);
        }

        private static ServiceHandle OpenScManager(ScmAccessRights rights)
        {
            var scm = OpenSCManager(null, null, rights);
            if (scm.IsInvalid)
                throw new Win32Exception(Marshal.GetLastWin32Error(), "Could not connect to the service control manager.");
            return scm;
        }

        private sealed class ServiceHandle() : SafeHandle(IntPtr.Zero, true)
        {
            public override bool IsInvalid => handle == IntPtr.Zero;

            protected override bool ReleaseHandle() => CloseServiceHandle(handle);
        }

        [DllImport("advapi32.dll", EntryPoint = "OpenSCManagerW", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern ServiceHandle OpenSCManager(string? machineName, string? databaseName, ScmAccessRights desiredAccess);

        [DllImport("advapi32.dll", EntryPoint = "OpenServiceW", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern ServiceHandle OpenService(ServiceHandle scm, string serviceName, ServiceAccessRights desiredAccess);

        [DllImport("advapi32.dll", EntryPoint = "CreateServiceW", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern ServiceHandle CreateService(ServiceHandle scm, string serviceName, string displayName, ServiceAccessRights desiredAccess,
            int serviceType, ServiceBootFlag startType, ServiceError errorControl, string binaryPathName, string? loadOrderGroup,
            IntPtr tagId, string? dependencies, string? serviceStartName, string? password);

        [DllImport("advapi32.dll", EntryPoint = "ChangeServiceConfigW", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool ChangeServiceConfig(ServiceHandle service, uint serviceType, uint startType, uint errorControl,
            string? binaryPathName, string? loadOrderGroup, IntPtr tagId, string? dependencies, string? serviceStartName, string? password,
            string? displayName);

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool DeleteService(ServiceHandle service);

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool CloseServiceHandle(IntPtr handle);
    }
}
