/*
 * Loads .NET DLLs with a valid signature from the given folders into a temporary collectible
 * AssemblyLoadContext, then unloads it. Successes, failures and skips are counted for one summary
 * log line. PreloadLibraries returns false before loading anything on battery power or with less
 * than 4096 MB free. Otherwise it gathers top-level *.dll files, and ProcessSingleFile filters
 * each one before loading. Per-file errors are counted without stopping the run, and the context
 * is unloaded in finally whatever the outcome.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection.PortableExecutable;
using System.Runtime.Loader;
using Microsoft.Extensions.Logging;
using BrareVan.Liberation.OS.FileSystem;
using BrareVan.Liberation.OS.Hardware;
using BrareVan.Liberation.OS.Native.PInvoke;
using BrareVan.LorbeRel.Security.Certificates.Contracts;
using LorbeRel.Service.Preloader.Interfaces;

namespace LorbeRel.Service.Preloader;

public class LibraryPreloader : ILibraryPreloader
{
    private const string DllExtensionSearchPattern = "*.dll";

    private readonly ILogger _logger;
    private readonly IFileSigningValidatorWrapper _fileSigningValidator;
    private readonly IMemoryInfoRetriever _memoryInfoRetriever;
    private readonly ISystemPowerStatusProvider _systemPowerStatusProvider;
    /// <summary>
    /// Example: 4095 MB available skips preloading, while 4096 MB or more allows it.
    /// </summary>
    private const int MinimumRequiredAvailableMemoryMegaBytes = 4096;

    /// <summary>
    /// These counters are never reset, so a second PreloadLibraries call on the same instance adds
    /// to the previous run's numbers in the summary.
    /// </summary>
    private int _loadFailureCount;
    private int _loadSuccessCount;
    private int _loadSkipCount;

    /// <summary>
    /// Set only during a PreloadLibraries run. ProcessSingleFile relies on it being non-null.
    /// </summary>
    private AssemblyLoadContext? _assemblyLoadContext;

    public LibraryPreloader(
        IFileSigningValidatorWrapper fileSigningValidator,
        ILoggerFactory loggerFactory,
        IMemoryInfoRetriever memoryInfoRetriever,
        ISystemPowerStatusProvider systemPowerStatusProvider)
    {
        _logger = loggerFactory.CreateLogger("Preloader");
        _fileSigningValidator = fileSigningValidator;
        _memoryInfoRetriever = memoryInfoRetriever;
        _systemPowerStatusProvider = systemPowerStatusProvider;
    }

    public bool PreloadLibraries(string[] sourceDirectories)
    {
        try
        {
            // The battery check runs before the memory check. On either early return, finally
            // still runs: Unload is skipped by ?. but the "Unloaded" message is still logged.
            if (IsSystemRunningOnBatteryPower())
            {
                _logger.LogInformation("System is running on battery power. Skipping preloading for performance reasons");
                return false;
            }

            if (SystemHasInsufficientMemory())
            {
                _logger.LogInformation("System doesn't have enough available system memory. Skipping preloading for performance reasons");
                return false;
            }

            // Collectible, so the Unload in finally can release the assemblies loaded here.
            _assemblyLoadContext = new AssemblyLoadContext("LibraryPreloader", isCollectible: true);

            var timer = System.Diagnostics.Stopwatch.StartNew();

            // A missing directory or a null array throws inside GetFiles, and the outer catch
            // turns that into a false return.
            var files = GetFiles(sourceDirectories);
            _logger.LogInformation("Found {amount} files to preload", files.Length);
            ProcessFiles(files);

            timer.Stop();
            _logger.LogInformation(
                "Finished pre-loading LorbeRel assemblies, total time: {ms} ms. " +
                "Success/Failure/Skipped/Total ratio: {success}/{failure}/{skipped}/{total}",
                timer.ElapsedMilliseconds,
                _loadSuccessCount,
                _loadFailureCount,
                _loadSkipCount,
                files.Length);
            // True means the run finished, even if every file failed or was skipped.
            return true;
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, "Error while pre-loading LorbeRel assemblies");
            return false;
        }
        finally
        {
            _assemblyLoadContext?.Unload();
            _assemblyLoadContext = null;
            _logger.LogInformation("Unloaded temporary load context");
        }
    }

    private FileInfo[] GetFiles(string[] sourceDirectories)
    {
        var files = new System.Collections.Generic.List<FileInfo>();

        foreach (var sourceDirectory in sourceDirectories)
        {
            var directory = new DirectoryInfo(sourceDirectory);
            // Subfolders are not searched, and duplicates are not removed, so a directory listed
            // twice has its files processed twice.
            var directoryFiles = directory.GetFiles(DllExtensionSearchPattern, SearchOption.TopDirectoryOnly);

            files.AddRange(directoryFiles);
        }

        return files.ToArray();
    }

    private bool SystemHasInsufficientMemory()
    {
        try
        {
            var liteInfo = _memoryInfoRetriever.GetMemoryInfoLite();
            var availableMemory = liteInfo.AvailablePhysicalMB;
            _logger.LogInformation("Found {memory} MB of available system memory", availableMemory);

            return availableMemory < MinimumRequiredAvailableMemoryMegaBytes;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Could not retrieve system memory details");
            // A failed memory query lets preloading go ahead, whereas a failed power query below
            // stops it.
            return false;
        }
    }

    private bool IsSystemRunningOnBatteryPower()
    {
        try
        {
            PowerState powerState = _systemPowerStatusProvider.GetPowerState();
            _logger.LogInformation("System power state is: {state}", powerState.ACLineStatus);

            // Any status other than Offline, including unknown, counts as mains power and allows
            // preloading.
            return powerState.ACLineStatus == ACLineStatus.Offline;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Could not retrieve system power state");
            return true; // Failsafe approach, meaning we don't load because we don't know
        }
    }

    private void ProcessFiles(FileInfo[] files)
    {
        foreach (var file in files)
        {
            ProcessSingleFile(file);
        }
    }

    private void ProcessSingleFile(FileInfo file)
    {
        try
        {
            // Reparse points are skipped without touching any counter, so the summary total can
            // exceed success plus failure plus skipped.
            if (ReparsePointDetector.IsReparsePoint(file.FullName))
            {
                _logger.LogInformation("File {file} is a symbolic link. Skipping", file.Name);
                return;
            }

            // The stream stays open until the method returns, including during the load.
            // FileShare.Read lets other readers open the file meanwhile.
            using var stream = File.Open(file.FullName, FileMode.Open, FileAccess.Read, FileShare.Read);
            // Throws for a file that is not a valid PE image; the catch then counts it as a
            // failure rather than a skip.
            PEHeaders headers = new PEHeaders(stream);
            // The managed check runs first and short-circuits, so signatures are validated only
            // for .NET files. Each check increments the skip count itself, so a skipped file is
            // counted once.
            if (!IsAssemblyDotNet(file, headers) || !IsAssemblySignatureValid(file))
            {
                return;
            }

            _assemblyLoadContext!.LoadFromAssemblyPath(file.FullName);
            _loadSuccessCount++;
            _logger.LogInformation("Successfully loaded assembly: {file}", file.Name);
        }
        catch (Exception ex)
        {
            _loadFailureCount++;
            _logger.LogWarning(ex, "Error loading assembly {file}", file.Name);
        }
    }

    private bool IsAssemblySignatureValid(FileInfo file)
    {
        if (_fileSigningValidator.IsValid(file.FullName))
        {
            return true;
        }

        _loadSkipCount++;
        _logger.LogWarning("Skipping {file}, as its signature is invalid", file.Name);

        return false;
    }

    private bool IsAssemblyDotNet(FileInfo file, PEHeaders headers)
    {
        // A non-null CorHeader means the PE image has a CLI header, i.e. it is a managed assembly.
        if (headers.CorHeader != null)
        {
            return true;
        }

        _loadSkipCount++;
        _logger.LogInformation("Skipping {file}, as it's not a .NET library", file.Name);

        return false;
    }
}
