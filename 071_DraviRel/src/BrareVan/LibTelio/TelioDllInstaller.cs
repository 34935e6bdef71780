/*
 * Copies native libraries embedded as assembly resources into a directory and checks whether
 * copies already there match them. The resource name depends on the process architecture. The
 * expected size and SHA-256 hash of each embedded library are computed on first need and cached
 * per DllType. IsDllInstalled compares a file on disk first by length and only then by hash.
 * InstallAllDlls uses that check to rewrite only missing or differing files, WireGuard before
 * Telio.
 */
using BrareVan.LorbeRel.NetworkConfiguration.Results;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using BrareVan.LibTelio.Common;

namespace BrareVan.LibTelio
{
    /// <summary>
    /// Provides methods to install and verify the integrity of telio
    /// libraries in a given directory.
    /// </summary>
    public class TelioDllInstaller : ITelioDllInstaller
    {
        private const string ResourceNameInAssemblyPrefix = "BrareVan.LibTelio.deps";

        /// <summary>
        /// Evaluated on every access. For example, an Arm64 process gets the prefix plus ".ARM64".
        /// Any architecture other than X64 or Arm64 throws, and the public methods turn that into a
        /// failed check or an Error result.
        /// </summary>
        private string ResourceNameInAssembly =>
            ResourceNameInAssemblyPrefix +
            RuntimeInformation.ProcessArchitecture switch
            {
                Architecture.X64 => ".x64",
                Architecture.Arm64 => ".ARM64",
                _ => throw new NotImplementedException("Unsupported CPU architecture"),
            };

        private readonly Lazy<Assembly> _assembly = new Lazy<Assembly>(() => typeof(TelioDllInstaller).Assembly);

        private readonly IReadOnlyDictionary<DllType, Lazy<FileMetadata>> _metadata;

        private record FileMetadata(string Hash, long Size);

        public TelioDllInstaller()
        {
            // Lazy defers reading and hashing each embedded resource until the first comparison
            // for that type. An exception thrown by the factory is cached and rethrown on later
            // reads.
            _metadata = new Dictionary<DllType, Lazy<FileMetadata>>()
            {
                { DllType.Telio, new Lazy<FileMetadata>(() => GetEmbeddedFileMetadata(DllType.Telio)) },
                { DllType.WireGuard, new Lazy<FileMetadata>(() => GetEmbeddedFileMetadata(DllType.WireGuard)) }
            };
        }

        /// <summary>
        /// Returns (file exists, content matches embedded copy). Any exception, such as an unknown
        /// DllType or an unreadable file, yields (false, false), the same as a missing file.
        /// </summary>
        public (bool, bool) IsDllInstalled(string directoryName, DllType dllType)
        {
            try
            {
                string dllName = FullDllName(dllType);

                FileInfo fi = new FileInfo(GetFullDllFileName(directoryName, dllName));
                if (!fi.Exists)
                {
                    return (false, false);
                }

                FileMetadata embedded = _metadata[dllType].Value;

                // Comparing lengths first skips hashing when sizes already differ. A present but
                // different-sized file gives (true, false).
                if (fi.Length != embedded.Size)
                {
                    return (true, false);
                }

                string diskHash = GetDiskFileMetadata(fi.FullName).Hash;
                string embeddedHash = embedded.Hash;

                // Both values are Base64 strings of SHA-256 digests produced by GetStreamMetadata,
                // so an exact ordinal comparison is enough.
                bool hashesMatch = string.Equals(diskHash, embeddedHash, StringComparison.Ordinal);
                return (true, hashesMatch);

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

        public Result<bool> InstallDll(string dirName, DllType dllType)
        {
            try
            {
                string dllName = FullDllName(dllType);
                string fullDllFileName = GetFullDllFileName(dirName, dllName);

                // File.Create truncates any existing file, so a stale or mismatched copy is
                // overwritten in full. Any exception becomes an Error result carrying its message.
                using (var srcStream = ResourceExtractor.OpenDllStream(_assembly.Value, dllName, ResourceNameInAssembly))
                using (Stream destStream = File.Create(fullDllFileName))
                {
                    srcStream.CopyTo(destStream);
                    return ResultExtensions.OkResult(true);
                }
            }
            catch (Exception exception)
            {
                return Result<bool>.Error(exception.Message, ErrorCode.Exception);
            }
        }

        public string FullDllName(DllType dllType)
        {
            return dllType switch
            {
                DllType.Telio => "telio.dll",
                DllType.WireGuard => "wireguard.dll",
                _ => throw new NotImplementedException(),
            };
        }

        /// <summary>
        /// Install all telio files in a target directory
        /// </summary>
        /// <param name="directoryName">Name of the target directory</param>
        public void InstallAllDlls(string directoryName)
        {
            InstallDllIfNotInstalled(this, directoryName, DllType.WireGuard);
            InstallDllIfNotInstalled(this, directoryName, DllType.Telio);
        }

        private static void InstallDllIfNotInstalled(ITelioDllInstaller telioInstaller, string directoryName, DllType dllType)
        {
            (bool isInstalled, bool checksumMatches) = telioInstaller.IsDllInstalled(directoryName, dllType);
            // A failed check returns (false, false), so that also leads to an install attempt.
            if (!isInstalled || !checksumMatches)
            {
                telioInstaller.InstallDll(directoryName, dllType);
            }
        }

        private static FileMetadata GetStreamMetadata(Func<Stream> openStream)
        {
            using (var shaAlgo = SHA256.Create())
            using (var stream = openStream())
            {
                // Length is read before hashing because ComputeHash consumes the stream from its
                // current position to the end.
                long size = stream.Length;
                var hash = Convert.ToBase64String(shaAlgo.ComputeHash(stream));
                return new FileMetadata(hash, size);
            }
        }

        private FileMetadata GetEmbeddedFileMetadata(DllType dllType)
        {
            string dllName = FullDllName(dllType);
            return GetStreamMetadata(() => ResourceExtractor.OpenDllStream(_assembly.Value, dllName, ResourceNameInAssembly));
        }

        private FileMetadata GetDiskFileMetadata(string filePath)
        {
            return GetStreamMetadata(() => File.OpenRead(filePath));
        }
    }
}
