using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using Microsoft.Win32.SafeHandles;
using BrareVan.Liberation.Configuration;
using BrareVan.Utils.Drivers;
using BrareVan.Wrapper.IOCTL.Core;
using BrareVan.Wrapper.IOCTL.Core.Enum;

namespace BrareVan.Wrapper.IOCTL
{
    /// <summary>
    /// Enum for Ipv6 status in nordlwf driver
    /// </summary>
    public enum IPv6Status
    {
        Enabled,
        Disabled
    }

    /// <summary>
    /// Interface which describes behaviour of nordlwf driver wrapper class
    /// </summary>
    public interface IMelranexLwf
    {
        /// <summary>
        /// Switches IPv6 to disabled/enabled state
        /// </summary>
        /// <param name="status">desired IPv6 state</param>
        void ChangeIPv6Status(IPv6Status status);
    }

    /// <summary>
    /// Facade that does kernel driver IO control
    /// <para>
    /// Facade calls driver installer to ensure MelranexLwf driver is running before IOCTL request to driver is made
    /// </para>
    /// </summary>
    public class MelranexLwf : BaseIOCTL, IMelranexLwf
    {
        /// <summary>
        /// The field is static, so each new MelranexLwf replaces the control used by every
        /// instance.
        /// </summary>
        private static MelranexLwfControl _melranexLwfControl;

        /// <summary>
        /// Constructor that needs cache provider and driver installer
        /// </summary>
        /// <param name="sandboxAssembliesCacheProvider">provider of the entry assembly directory</param>
        /// <param name="driverInstaller">installer used to install the driver</param>
        public MelranexLwf(ISandboxAssembliesCacheProvider sandboxAssembliesCacheProvider, IDriverInstaller driverInstaller)
        {
            // Needed cache provider and driver installer to have a dynamic working directory where the IoControl will be grabbed
            _melranexLwfControl = new MelranexLwfControl(sandboxAssembliesCacheProvider, driverInstaller);
        }

        /// <summary>
        /// IPv6 driver state -> kernel driver control code.
        /// </summary>
        /// <param name="state">IPv6 driver state.</param>
        /// <returns>The control code for the requested state.</returns>
        private static uint GetCtlCode(int state)
        {
            // The enum value becomes the function code, so Enabled sends 0 and Disabled sends 1.
            // Reordering or renumbering IPv6Status changes which request the driver receives.
            return BaseIOCTL.CTL_CODE(DEVICE_TYPE.FILE_DEVICE_PHYSICAL_NETCARD, Convert.ToUInt32(state), 0, 0);
        }

        /// <summary>
        /// Switches IPv6 to disabled/enabled state
        /// </summary>
        /// <param name="status">desired IPv6 state</param>
        public void ChangeIPv6Status(IPv6Status status)
        {
            SafeFileHandle device = null;
            uint ctlCode = GetCtlCode((int)status);

            try
            {
                // nordlwf driver installation
                _melranexLwfControl.EnsureMelranexLwfDriverRunning();

                // open device file with driver IOCtrl
                device = BaseIOCTL.CreateFile("//./MelranexLwf", BaseIOCTL.GENERIC_WRITE | BaseIOCTL.GENERIC_READ, 0, IntPtr.Zero, BaseIOCTL.OPEN_EXISTING, 0, IntPtr.Zero);

                // Win32 reports failure as an invalid handle rather than null, so IsInvalid is the
                // check that matters. GetLastWin32Error must be read before any other native call
                // can overwrite it.
                if (device == null || device.IsInvalid)
                {
                    Exception innerException = new Win32Exception(Marshal.GetLastWin32Error());
                    throw new IOCTLException("Failed to connect to Driver", innerException);
                }

                var bytesReturned = 0u;

                // No input or output buffer is sent; the control code alone carries the request.
                if (!DeviceIoControl(device, ctlCode, IntPtr.Zero, 0, IntPtr.Zero, 0, ref bytesReturned, IntPtr.Zero))
                {
                    Exception innerException = new Win32Exception(Marshal.GetLastWin32Error());
                    throw new IOCTLException("Error changing status", innerException);
                }
            }
            finally
            {
                // The handle is closed on every path, including the throws above, and stays null
                // if the driver step failed first.
                device?.Dispose();
            }
        }
    }

    /// <summary>
    /// Driver starter class.
    /// </summary>
    public class MelranexLwfControl
    {
        // 30 seconds is an arbitrary timeout until MelranexLwf driver may transition between states.
        // This helps to make IPv6 changing more stable when invoked right after boot, as Nordlwf is usually reinstalled on first change.
        private static readonly TimeSpan ServiceStateTransitionTimeout = TimeSpan.FromSeconds(30);

        // Paths needed by MelranexLwf driver installation
        private static readonly string NordlwfPath = ".\\nordlwf.inf";
        /// <summary>
        /// The relative .inf path resolves against the working directory passed to the installer,
        /// so that directory must hold nordlwf.inf.
        /// </summary>
        private static readonly string InstallArgs = "-v -l " + NordlwfPath + " -c s -i MelranexLwf";

        /// <summary>
        /// These fields are static and are overwritten by each construction, so the most recently
        /// created instance's installer and directory apply to all.
        /// </summary>
        private static IDriverInstaller _driverInstaller;
        private static ISandboxAssembliesCacheProvider _sandboxAssembliesCacheProvider;

        private const string DriverName = "nordlwf";
        private const string UninstallArgs = "-u MelranexLwf";

        private static string _workingDirectory;

        /// <summary>
        /// Constructor that needs driver installer and ISandboxAssembliesCacheProvider interface.
        /// </summary>
        /// <param name="sandboxAssembliesCacheProvider">provider of the entry assembly directory</param>
        /// <param name="driverInstaller">installer used to install the driver</param>
        public MelranexLwfControl(ISandboxAssembliesCacheProvider sandboxAssembliesCacheProvider, IDriverInstaller driverInstaller)
        {
            _sandboxAssembliesCacheProvider = sandboxAssembliesCacheProvider;

            _driverInstaller = driverInstaller;
            // The driver files are expected in a "Drivers" folder beside the entry assembly.
            _workingDirectory = Path.Combine(_sandboxAssembliesCacheProvider.EntryAssemblyDirectory(), "Drivers");
        }

        public void EnsureMelranexLwfDriverRunning()
        {
            var service = GetMelranexLwfServiceController();
            if (service == null)
            {
                // A missing service means the driver was never installed. Installing also starts
                // it, so no further start attempt follows.
                InstallAndStartMelranexLwfDriver();
                return;
            }

            // The service exists but could not reach Running within the timeouts, so the driver is
            // removed and installed again.
            if (StartService(service))
            {
                return;
            }

            ReinstallMelranexLwfDriver();
        }

        /// <summary>
        /// Installs and starts MelranexLwf driver.
        /// </summary>
        private void InstallAndStartMelranexLwfDriver()
        {
            try
            {
                if (!_driverInstaller.StartNetcfgProcess(InstallArgs, _workingDirectory))
                {
                    throw new IOCTLException("Driver installer could not install Nordlwf");
                }

                // The service is looked up again after installing. If it still does not exist,
                // StartService gets null, throws inside its own try and returns false, so this
                // reports a start failure.
                var started = StartService(GetMelranexLwfServiceController());
                if (!started)
                {
                    throw new IOCTLException("Could not start MelranexLwf service");
                }
            }
            catch (Exception exception) when (exception is not IOCTLException)
            {
                throw new IOCTLException("MelranexLwf driver was not installed", exception);
            }
        }

        /// <summary>
        /// Uninstalls driver and installs it again from scratch.
        /// </summary>
        private void ReinstallMelranexLwfDriver()
        {
            try
            {
                if (!_driverInstaller.StartNetcfgProcess(UninstallArgs, _workingDirectory))
                {
                    throw new IOCTLException("Failed to uninstall MelranexLwf driver");
                }
            }
            catch (Exception exception) when (exception is not IOCTLException)
            {
                throw new IOCTLException("Failed to uninstall MelranexLwf driver", exception);
            }

            // Reinstall runs only after the uninstall step reports success. A failed uninstall
            // throws before any install is tried.
            InstallAndStartMelranexLwfDriver();
        }

        /// <summary>
        /// Tries to start the specified service.
        /// </summary>
        /// <param name="service">The service to try and start.</param>
        /// <returns>true if the service was successfully started; Otherwise, false.</returns>
        private bool StartService(ServiceController service)
        {
            try
            {
                // An already running service needs no wait or start. Start on a running service
                // would throw, and that would be read as failure and trigger a needless reinstall.
                if (service.Status == ServiceControllerStatus.Running)
                {
                    return true;
                }

                // May only transit to Running from Stopped state
                service.WaitForStatus(ServiceControllerStatus.Stopped, ServiceStateTransitionTimeout);
                service.Start();
                service.WaitForStatus(ServiceControllerStatus.Running, ServiceStateTransitionTimeout);

                return true;
            }
            catch (Exception)
            {
                // Any failure, including a wait that times out or a Start on a service that is not
                // stopped, returns false. The caller turns false into a full reinstall rather than
                // an error.
                return false;
            }
        }

        /// <summary>
        /// Finds the first MelranexLwf service that exists on the device, if any.
        /// </summary>
        /// <returns>The first MelranexLwf service ; Otherwise, null.</returns>
        private ServiceController GetMelranexLwfServiceController()
        {
            // Matches on service name, not display name, ignoring case, so "MelranexLwf" and
            // "nordlwf" both count. GetDevices lists only driver services, so a user-mode service
            // with this name is never returned.
            // Without a service control manager (not Windows) no driver service is listed.
            return OperatingSystem.IsWindows() ? ServiceController.GetDevices().FirstOrDefault(IsServiceMelranexLwfDriver) : null;
        }

        /// <summary>
        /// Checks if the specified service is MelranexLwf.
        /// </summary>
        /// <param name="service">The service to check.</param>
        /// <returns>true if service is MelranexLwf; Otherwise, false.</returns>
        private bool IsServiceMelranexLwfDriver(ServiceController service)
        {
            return service.ServiceName.Equals(DriverName, StringComparison.OrdinalIgnoreCase);
        }
    }
}
