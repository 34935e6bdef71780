/*
 * Ensures native libraries embedded in this assembly are present and byte-identical in a target
 * directory, writing them out when not. InstallAllDlls drives the flow: for each library type,
 * IsDllInstalled compares the file on disk against the embedded bytes chosen by process
 * architecture, and InstallDll overwrites the file from the resource when it is missing or
 * different. Both steps turn every exception into a negative answer or an error result, so a
 * failing check leads to an install attempt rather than a throw.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using BrareVan.LorbeRel.NetworkConfiguration.Results;
using BrareVan.LorbeRel.NetworkConfiguration.Utilities;
using BrareVan.LibTelio;
using DraviRel.Telio.Common;

namespace DraviRel.Telio
{
    public class TelioDllInstaller : ITelioDllInstaller
    {
        /// <summary>
        /// Picks the resource suffix for the running process architecture; for example, X64 yields
        /// "BrareVan.Telio.deps.x64". Any other architecture throws, and the callers in this class
        /// catch that exception.
        /// </summary>
        private string ResourceNameInAssembly
        {
            get
            {
                string resourceName;
                switch (RuntimeInformation.ProcessArchitecture)
                {
                    case Architecture.X64:
                        resourceName = ".x64";
                        break;
                    case Architecture.Arm64:
                        resourceName = ".ARM64";
                        break;
                    default:
                        throw new NotImplementedException("Unsupported CPU architecture");
                }

                return ResourceNameInAssemblyPrefix + resourceName;
            }
        }

        private const string ResourceNameInAssemblyPrefix = "BrareVan.Telio.deps";

        /// <summary>
        /// Returns (false, false) if the file is absent or anything throws. It returns (true,
        /// false) if the file exists but its bytes differ from the embedded copy, and (true, true)
        /// only on an exact byte match.
        /// </summary>
        public (bool isFileExisting, bool isFileReadable) IsDllInstalled(string directoryName, DllType dllType)
        {
            try
            {
                string fileName = FullDllName(dllType);
                FileInfo dllLocation = new FileInfo(GetFullDllFileName(directoryName, fileName));

                if (!dllLocation.Exists)
                    return (false, false);

                var resourceBytes = ResourceExtractor.GetDllBytes(typeof(TelioDllInstaller).Assembly,
                    fileName,
                    ResourceNameInAssembly);

                var installedDllBytes = File.ReadAllBytes(dllLocation.FullName);
                bool filesMatch = installedDllBytes.SequenceEqual(resourceBytes);
                return (true, filesMatch);
            }
            catch (Exception )
            {
                return (false, false);
            }
        }

        /// <summary>
        /// Joins the directory and file name with a literal backslash separator.
        /// </summary>
        private static string GetFullDllFileName(string directoryName, string dllName)
        {
            return $@"{directoryName}\{dllName}";
        }

        public Result<bool> InstallDll(string dirName, DllType dllType)
        {
            try
            {
                string fileName = FullDllName(dllType);
                string dllLocation = GetFullDllFileName(dirName, fileName);


                var resourceBytes = ResourceExtractor.GetDllBytes(typeof(TelioDllInstaller).Assembly,
                    fileName,
                    ResourceNameInAssembly);

                // Overwrites any existing file. Exceptions from the resource lookup, an
                // unsupported architecture or the write are all reported with the DLLNotFound
                // code.
                File.WriteAllBytes(dllLocation, resourceBytes);
                return ResultExtensions.OkResult(true);
            }
            catch (Exception e)
            {
                return Result<bool>.Error(e.Message, ErrorCode.DLLNotFound);
            }
        }

        /// <summary>
        /// Maps each library type to its file name, which is both the on-disk name and the name
        /// passed to the resource lookup; unknown values throw and are not caught here.
        /// </summary>
        public string FullDllName(DllType dllType)
        {
            string dllFileName;
            switch (dllType)
            {
                case DllType.Telio:
                    dllFileName = "telio.dll";
                    break;
                case DllType.WinTun:
                    dllFileName = "wintun.dll";
                    break;
                case DllType.WireGuard:
                    dllFileName = "wireguard.dll";
                    break;
                default:
                    throw new NotImplementedException();
            }

            return dllFileName;
        }

        public void InstallAllDlls(string directoryName)
        {
            // Wintun and Wireguard have to be installed first as Telio.dll requires them to work
            InstallDllIfNotInstalled(this, directoryName, DllType.WinTun);
            InstallDllIfNotInstalled(this, directoryName, DllType.WireGuard);
            InstallDllIfNotInstalled(this, directoryName, DllType.Telio);
        }

        private static void InstallDllIfNotInstalled(ITelioDllInstaller telioInstaller, string directoryName,
            DllType dllType)
        {
            var (isFileExistings, isFileReadable) = telioInstaller.IsDllInstalled(directoryName, dllType);

            // A stale or altered copy is replaced the same way as a missing one.
            if (!isFileExistings || !isFileReadable)
            {
                telioInstaller.InstallDll(directoryName, dllType);
            }
        }
    }
}
