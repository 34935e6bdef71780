/*
 * Writes the architecture-specific wintun.dll embedded in this assembly into a directory, and
 * checks whether a copy already there matches it byte for byte. Both operations build the same
 * resource name from the process architecture and fetch the bytes through the resource extractor.
 * The check reports installed but not up to date when the file exists but its contents differ.
 */
using BrareVan.LorbeRel.WinTun.Common;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

namespace BrareVan.LorbeRel.WinTun
{
    public class WinTunDllInstaller : IDllInstaller
    {
        private readonly IResourceExtractor _extractor = new ResourceExtractor();

        private const string DllName = "wintun.dll";
        private const string ResourceNameInAssemblyPrefix = "BrareVan.LorbeRel.WinTun.Binaries";
        private static string ResourceNameInAssembly
        {
            get
            {
                // Only x64 and Arm64 are handled; other architectures throw, which IsDllInstalled
                // turns into (false, false) while InstallDll lets it propagate.
                string architectureSuffix = RuntimeInformation.ProcessArchitecture switch
                {
                    Architecture.X64 =>".x64",
                    Architecture.Arm64 => ".ARM64",
                    _ => throw new NotImplementedException("Unsupported CPU architecture"),
                };

                // On x64 this gives "BrareVan.LorbeRel.WinTun.Binaries.x64", and the extractor
                // appends ".wintun.dll".
                return ResourceNameInAssemblyPrefix + architectureSuffix;
            }
        }

        public (bool IsInstalled, bool IsUpToDate) IsDllInstalled(string directoryName)
        {
            try
            {
                var fileInfo = new FileInfo(GetFullDllFileName(directoryName, DllName));
                if (!fileInfo.Exists)
                {
                    return (false, false);
                }

                var executingAssembly = typeof(WinTunDllInstaller).Assembly;
                byte[] installedDllBytes = _extractor.GetDllBytes(executingAssembly, DllName, ResourceNameInAssembly);

                // An empty array from a missing resource never equals an existing non-empty file,
                // so that case reports not up to date.
                var binariesAreIdentical = File.ReadAllBytes(fileInfo.FullName).SequenceEqual(installedDllBytes);
                return (true, binariesAreIdentical);
            }
            catch (Exception)
            {
                return (false, false);
            }
        }

        private static string GetFullDllFileName(string directoryName, string dllName)
        {
            return Path.Combine(directoryName, dllName);
        }

        public void InstallDll(string dirName)
        {
            string dllFilePath = GetFullDllFileName(dirName, DllName);

            var executingAssembly = typeof(WinTunDllInstaller).Assembly;
            byte[] dllBytes = _extractor.GetDllBytes(executingAssembly, DllName, ResourceNameInAssembly);

            // Overwrites any existing file; if the resource is missing, a zero-byte file is
            // written.
            File.WriteAllBytes(dllFilePath, dllBytes);
        }
    }
}
