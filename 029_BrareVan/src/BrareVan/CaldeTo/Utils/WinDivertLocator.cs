using System;
using System.IO;
using BrareVan.CaldeTo.Utils.Interfaces;
using BrareVan.CaldeTo.Utils.Model;

namespace BrareVan.CaldeTo.Utils
{
    /// <summary>
    /// Reads and rewrites the ImagePath of the CaldeTo10 service key to pick which driver file is
    /// loaded.
    /// </summary>
    public class WinDivertLocator : IWinDivertLocator
    {
        private readonly IRegistryInteractor _registryInteractor;
        private readonly IIOInteractor _ioInteractor;
        private readonly IServiceInteractor _serviceInteractor;
        
        private const string CaldeToName = "CaldeTo10";
        private const string WinDivertDriverPathKey =
            @"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Services\CaldeTo10";
        private const string WinDivertDriverPathValue = "ImagePath";
        private const string PathPrefix = @"\??\";

        public string ServiceName => CaldeToName;

        public WinDivertLocator() : 
            this(new RegistryInteractor(), new IoInteractor(), new ServiceInteractor())
        {
        }

        public WinDivertLocator(IRegistryInteractor registryInteractor, IIOInteractor ioInteractor,
            IServiceInteractor serviceInteractor)
        {
            _registryInteractor = registryInteractor;
            _ioInteractor = ioInteractor;
            _serviceInteractor = serviceInteractor;
        }

        public string StoreNewLocation(string directoryOfWindivertSys)
        {
            if (string.IsNullOrWhiteSpace(directoryOfWindivertSys))
            {
                throw new ArgumentException("You should use the starting directory as a parameter where 'CaldeTo.sys' is located.", nameof(directoryOfWindivertSys));
            }

            // The driver file is chosen by the OS bitness, not the process bitness, so a 32-bit
            // process on a 64-bit OS picks the 64-bit name.
            string sysFile = Environment.Is64BitOperatingSystem ? "CaldeTo1064.sys" : CaldeToName + "32.sys";
            string fullPath = _ioInteractor.Combine(directoryOfWindivertSys, sysFile);

            // Checks that the file exists so ImagePath is never pointed at a missing file.
            if (!_ioInteractor.FileExists(fullPath))
            {
                throw new InvalidOperationException($"{sysFile} is not in the proper path.");
            }

            // A missing value comes back as empty, and a null result is normalized to empty, so
            // callers always receive a non-null previous path.
            string previousLocation = _registryInteractor.Get(WinDivertDriverPathKey, WinDivertDriverPathValue, string.Empty);
            if (previousLocation == null)
            {
                previousLocation = string.Empty;
            }

            // The \??\ prefix makes the value an NT object path. For example, C:\drv plus
            // CaldeTo1064.sys is stored as \??\C:\drv\CaldeTo1064.sys.
            _registryInteractor.Set(WinDivertDriverPathKey, WinDivertDriverPathValue, PathPrefix + fullPath);

            return previousLocation;
        }

        public void RestoreLocation(string previousLocation)
        {
            _registryInteractor.Set(WinDivertDriverPathKey, WinDivertDriverPathValue, previousLocation ?? string.Empty);
        }

        public string GetCurrentInstallDirectory()
        {
            // Strips the \??\ prefix before taking the folder. For example,
            // \??\C:\drv\CaldeTo1064.sys gives C:\drv; an empty value is returned as empty.
            var value = (_registryInteractor.Get(WinDivertDriverPathKey, WinDivertDriverPathValue, string.Empty) ?? string.Empty).Replace(PathPrefix, "");
            if (!string.IsNullOrWhiteSpace(value))
            {
                return Path.GetDirectoryName(value);
            }
            return value;
        }

        public ServiceDescriptor GetAsService()
        {
            // The service name is matched case-insensitively.
            return _serviceInteractor.GetMachineDevice(s => string.Equals(s.ServiceName, ServiceName, StringComparison.InvariantCultureIgnoreCase));
        }
    }
}
