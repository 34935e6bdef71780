using System.Runtime.InteropServices;
using System.Text.Json.Serialization;
using PrineVan.Helpers;

namespace PrineVan;

/// <summary>
/// Managed facade over the native PrineVanH calls. Every callback setter keeps both the user
/// delegate and the wrapper delegate in fields for as long as this object lives.
/// </summary>
public class FileProtection
{
    // Store the C# delegate to prevent garbage collection
    private Func<FileInfo, List<ScanResult>, MalwareAction>? _onMalwareDetectedEvent;
    private Action<FileInfo, Result>? _onMalwareDeletedEvent;
    private Action<FileInfo>? _OnScanStartEvent;
    private Action<FileInfo, List<ScanResult>>? _onScanEndEvent;
    private OnSystemScanProgressEvent? _onSystemScanProgressEvent;
    private OnSystemScanCompletedEvent? _onSystemScanCompletedEvent;

    // Store the unmanaged delegate to prevent garbage collection
    private PrineVanH.OnMalwareDetectedEventDelegate? _onMalwareDetectedEventDelegate;
    private PrineVanH.OnMalwareDeletedEventDelegate? _onMalwareDeletedEventDelegate;
    private PrineVanH.OnScanStartEventDelegate? _OnScanStartEventDelegate;
    private PrineVanH.OnScanEndEventDelegate? _onScanEndEventDelegate;
    private PrineVanH.OnSystemScanProgressEventDelegate? _onSystemScanProgressEventDelegate;
    private PrineVanH.OnSystemScanCompletedEventDelegate? _onSystemScanCompletedEventDelegate;

    /// <summary>
    /// Event to inform that a scan has started scanning a file
    /// </summary>
    public Action<FileInfo> OnScanStart
    {
        set
        {
            _OnScanStartEvent = value;
            // The wrapper delegate is stored in a field before it is handed to native code. A
            // delegate referenced only by unmanaged code can be collected, and a later callback
            // would then call into a dead thunk.
            _OnScanStartEventDelegate = OnScanStartEventWrapper;
            // Each set registers again, so the newest value replaces the previous handler. The
            // fields are already updated when a failed registration throws.
            NgException.ThrowOnNgError(PrineVanH.NgSetOnScanStartEvent(_OnScanStartEventDelegate), "Could not set OnScanStart");
        }
    }

    /// <summary>
    /// Event to inform that a scan has detected malware, and asks how the package should handle it
    /// </summary>
    public Func<FileInfo, List<ScanResult>, MalwareAction> OnMalwareDetected
    {
        set
        {
            _onMalwareDetectedEvent = value;
            _onMalwareDetectedEventDelegate = OnMalwareDetectedEventWrapper;
            NgException.ThrowOnNgError(PrineVanH.NgSetOnMalwareDetectedEvent(_onMalwareDetectedEventDelegate), "Could not set OnMalwareDetected");
        }
    }

    /// <summary>
    /// Event to inform that malware was deleted by the package
    /// </summary>
    public Action<FileInfo, Result> OnMalwareDeleted
    {
        set
        {
            _onMalwareDeletedEvent = value;
            _onMalwareDeletedEventDelegate = OnMalwareDeletedEventWrapper;
            NgException.ThrowOnNgError(PrineVanH.NgSetOnMalwareDeletedEvent(_onMalwareDeletedEventDelegate), "Could not set OnMalwareDeleted");
        }
    }

    /// <summary>
    /// Event to inform that all scanners have reported a final verdict
    /// </summary>
    public Action<FileInfo, List<ScanResult>> OnScanEnd
    {
        set
        {
            _onScanEndEvent = value;
            _onScanEndEventDelegate = OnScanEndEventWrapper;
            NgException.ThrowOnNgError(PrineVanH.NgSetOnScanEndEvent(_onScanEndEventDelegate), "Could not set OnScanEnd");
        }
    }

    /// <summary>
    /// Event to inform the progress of a system scan
    /// </summary>
    public OnSystemScanProgressEvent OnSystemScanProgress
    {
        set
        {
            _onSystemScanProgressEvent = value;
            _onSystemScanProgressEventDelegate = OnSystemScanProgressEventWrapper;
            var ret = PrineVanH.NgSetOnSystemScanProgressEvent(_onSystemScanProgressEventDelegate);
            if (ret != Result.Ok)
            {
                // The explicit throw puts the native Result both in the message and in the
                // exception.
                throw new NgException($"Could not set {nameof(OnSystemScanProgress)} because {ret}", ret);
            }
        }
    }

    /// <summary>
    /// Event to inform the final result of a system scan
    /// </summary>
    public OnSystemScanCompletedEvent OnSystemScanCompleted
    {
        set
        {
            _onSystemScanCompletedEvent = value;
            _onSystemScanCompletedEventDelegate = OnSystemScanCompletedEventWrapper;
            var ret = PrineVanH.NgSetOnSystemScanCompletedEvent(_onSystemScanCompletedEventDelegate);
            if (ret != Result.Ok)
            {
                throw new NgException($"Could not set {nameof(OnSystemScanCompleted)} because {ret}", ret);
            }
        }
    }

    //
    // The following methods are wrappers for attaching an unmanaged delegate to a C# delegate.
    // The unamanged delegate will be invoked by the created DLL, the unmanaged delegate
    // then calls the C# delegate in PrineVanH and forwards the parameters to the C# delegate.
    //

    private void OnScanStartEventWrapper(in FileInfoPtr fileInfoPtr)
    {
        // Assigning null keeps the wrapper registered, and callbacks are then silently dropped
        // here.
        if (_OnScanStartEvent is null)
        {
            return;
        }

        // Exceptions must not unwind into the native caller, so every wrapper catches and logs
        // them instead of rethrowing.
        try
        {
            var fileInfo = new FileInfo(fileInfoPtr);
            _OnScanStartEvent.Invoke(fileInfo);
        }
        catch (Exception ex)
        {
            Logger.LogError("file_protection",
                "Exception thrown",
                Logger.Fields(("error", ex.Message), ("source-location", "OnScanStartEvent")));
        }
    }

    private void OnMalwareDetectedEventWrapper(
        in FileInfoPtr fileInfoPtr,
        IntPtr dataPtr,
        ulong dataLength,
        ref byte action)
    {
        // The action byte is left as native code passed it whenever there is no handler or the
        // handler throws.
        if (_onMalwareDetectedEvent is null)
        {
            return;
        }

        try
        {
            // The payload is dataLength bytes of UTF-8 JSON holding a list of scan results. A null
            // buffer is read as an empty string.
            var bytes = dataPtr.GetBytes(dataLength) ?? Array.Empty<byte>();
            var encoding = System.Text.Encoding.UTF8.GetString(bytes);
            var scanResults = Json.Deserialize<List<ScanResult>>(encoding);
            var fileInfo = new FileInfo(fileInfoPtr);
            var makeAction = _onMalwareDetectedEvent.Invoke(fileInfo, scanResults);
            // This writes back through the ref parameter, so MalwareAction values must fit in a
            // byte.
            action = (byte)makeAction;
        }
        catch (Exception ex)
        {
            Logger.LogError("file_protection",
                "Exception thrown",
                Logger.Fields(("error", ex.Message), ("source-location", "OnMalwareDetectedEvent")));
        }
    }

    private void OnMalwareDeletedEventWrapper(in FileInfoPtr fileInfoPtr, Result result)
    {
        if (_onMalwareDeletedEvent is null)
        {
            return;
        }

        try
        {
            var fileInfo = new FileInfo(fileInfoPtr);
            _onMalwareDeletedEvent.Invoke(fileInfo, result);
        }
        catch (Exception ex)
        {
            Logger.LogError("file_protection",
                "Exception thrown",
                Logger.Fields(("error", ex.Message), ("source-location", "OnMalwareDeletedEvent")));
        }
    }

    private void OnScanEndEventWrapper(in FileInfoPtr fileInfoPtr, IntPtr dataPtr, ulong dataLength)
    {
        if (_onScanEndEvent is null)
        {
            return;
        }

        try
        {
            var bytes = dataPtr.GetBytes(dataLength) ?? Array.Empty<byte>();
            var encoding = System.Text.Encoding.UTF8.GetString(bytes);
            var scanResults = Json.Deserialize<List<ScanResult>>(encoding);

            var fileInfo = new FileInfo(fileInfoPtr);
            _onScanEndEvent.Invoke(fileInfo, scanResults);
        }
        catch (Exception ex)
        {
            Logger.LogError("file_protection",
                "Exception thrown",
                Logger.Fields(("error", ex.Message), ("source-location", "OnScanEndEvent")));
        }
    }

    private void OnSystemScanProgressEventWrapper(in SystemScanProgressPtr progressPtr)
    {
        if (_onSystemScanProgressEvent is null)
        {
            return;
        }

        try
        {
            var progress = new SystemScanProgress(progressPtr);
            _onSystemScanProgressEvent.Invoke(progress);
        }
        catch (Exception ex)
        {
            Logger.LogError("file_protection",
                "Exception thrown",
                Logger.Fields(("error", ex.Message), ("source-location", "OnSystemScanProgressEvent")));
        }
    }

    private void OnSystemScanCompletedEventWrapper(in SystemScanProgressPtr finalStatsPtr, Result result)
    {
        if (_onSystemScanCompletedEvent is null)
        {
            return;
        }

        try
        {
            var finalStats = new SystemScanProgress(finalStatsPtr);
            _onSystemScanCompletedEvent.Invoke(finalStats, result);
        }
        catch (Exception ex)
        {
            Logger.LogError("file_protection",
                "Exception thrown",
                Logger.Fields(("error", ex.Message), ("source-location", "OnSystemScanCompletedEvent")));
        }
    }

    /// <summary>
    /// Shares this instance, so its calls go through the same native session as the methods below.
    /// </summary>
    public MaliciousFiles MaliciousFiles { get; }

    /// <summary>
    /// Internal, so instances come only from inside this assembly.
    /// </summary>
    internal FileProtection()
    {
        MaliciousFiles = new MaliciousFiles(this);
    }

    /// <summary>
    /// Disables file protection, stops filesystem interception and assumes all files are safe from that point on.
    /// You have to restart the OS to enable file protection again.
    /// This feature is useful to avoid file locks when installing the application.
    /// </summary>
    public void Disable()
    {
        // The native result is not inspected, and nothing here can turn it into an exception.
        PrineVanH.NgDisableFileProtection();
    }

    /// <summary>
    /// Starts file protection service.
    /// </summary>
    public void Start()
    {
        NgException.ThrowOnNgError(PrineVanH.NgStartFileProtection(), "Could not start file protection");
    }

    /// <summary>
    /// Stops file protection service.
    /// </summary>
    /// <returns>Result.Ok, or Result.FileProtectionIsNotRunning, etc</returns>
    public Result Stop()
    {
        // The Result is returned instead of thrown, so callers can treat
        // FileProtectionIsNotRunning as a normal outcome.
        return PrineVanH.NgStopFileProtection();
    }

    /// <summary>
    /// Install the package's filesystem driver. This is crucial for file protection to work, as it allows it to
    /// intercept file operations. Attempting to use file protection without having installed the file system driver
    /// will result in an error. Driver updates (in newer versions of DorroVel) will be installed automatically
    /// after calling NgInstallFilesystemDriver.
    /// </summary>
    public void InstallFileSystemDriver()
    {
        NgException.ThrowOnNgError(PrineVanH.NgInstallFilesystemDriver(), "Could not install filesystem driver");
    }

    /// <summary>
    /// Uninstalls the driver for protecting filesystem files.
    /// Due to how Windows filesystem drivers work, this will not immediately remove the driver.
    /// It will mark the driver for deletion so that it will not be loaded on boot. If current
    /// services are using the filesystem driver, file protection will continue to operate until
    /// the services exit/restart or the OS is restarted. Any files operated on after uninstalling
    /// the driver will no longer be filtered or checked with the Malicious Files database.
    /// </summary>
    /// <returns>Result.Ok, or other error.</returns>
    public Result UninstallFileSystemDriver()
    {
        // The Result is returned rather than thrown, like Stop.
        return PrineVanH.NgUninstallFilesystemDriver();
    }

    /// <summary>
    /// Enables the ML model.
    /// Deprecated: Use EnableScanner(Scanner.Ml, true) instead
    /// </summary>
    public void EnableMlModel() => EnableScanner(Scanner.Ml, true);

    /// <summary>
    /// Disables the ML model.
    /// Deprecated: Use EnableScanner(Scanner.Ml, false) instead
    /// </summary>
    public void DisableMlModel() => EnableScanner(Scanner.Ml, false);

    /// <summary>
    /// Enables/disables a specific scanner.
    /// This can be used to disable scanners for improved performance on lower-powered devices, reduce the use of
    /// network resources when in use, or enable special modes of scanning.
    /// Scanners; which are disabled when the package starts, will need to be enabled with this function before they
    /// will be used.
    /// </summary>
    /// <param name="scanner">Scanner to enable or disable</param>
    /// <param name="enable">
    /// true to enable the scanner, false to disable it.
    /// </param>
    public void EnableScanner(Scanner scanner, bool enable)
    {
        NgException.ThrowOnNgError(PrineVanH.NgEnableScanner(scanner, enable), $"Could not enable scanner {scanner}");
    }

    /// <summary>
    /// Allows or disallows fileprotection to upload scanned files to the file repository.
    /// Newly uploaded files will still be scanned when file upload is disabled.
    /// </summary>
    /// <param name="allow">Enable or disable file uploading</param>
    public void AllowFileUpload(bool allow)
    {
        NgException.ThrowOnNgError(PrineVanH.NgAllowFileUpload(allow), "Could not toggle file upload");
    }

    /// <summary>
    /// Cancels an in-progress or queued file scan and the logic around it.
    /// Has no effect if the file scan has already completed.
    /// This function takes a UUID as input, which is retrieved from a FileInfo struct during
    /// the OnScanStart callback.
    /// </summary>
    /// <param name="uuid">UUID of scan to cancel</param>
    public void CancelFileScan(Guid uuid)
    {
        // The default Guid format is 36 characters of lowercase hex with hyphens, which is 36
        // UTF-8 bytes. The length is passed explicitly alongside the buffer.
        using var uuidUtf8 = new Utf8String(uuid.ToString());
        NgException.ThrowOnNgError(PrineVanH.NgCancelFileScan(uuidUtf8, uuidUtf8.Length),
            "Could not cancel file scan");
    }

    /// <summary>
    /// Starts a system scan, by path. If no path is provided, a default OS location will be used
    /// (ie. /home and /media on Linux, User and Program files on Windows)
    /// </summary>
    /// <param name="scanPath">Location to scan</param>
    public void StartSystemScan(string? scanPath = null)
    {
        Result ret;
        // An empty string is treated like null, and a zero pointer lets native code pick its
        // default locations.
        if (string.IsNullOrEmpty(scanPath))
        {
            ret = PrineVanH.NgStartSystemScan(IntPtr.Zero);
        }
        else
        {
            // The UTF-8 buffer is disposed at the end of this block, after the native call has
            // returned.
            using var path = new Utf8String(scanPath);
            ret = PrineVanH.NgStartSystemScan(path);
        }

        if (ret != Result.Ok)
        {
            throw new NgException($"Could not start system scan because {ret}", ret);
        }
    }

    /// <summary>
    /// Cancels a currently in-progress system scan. Has no effect if the system scan has already completed.
    /// </summary>
    public void CancelSystemScan()
    {
        var ret = PrineVanH.NgCancelSystemScan();
        if (ret != Result.Ok)
        {
            throw new NgException($"Could not cancel system scan because {ret}", ret);
        }
    }

    /// <summary>
    /// Queries the scan history for entries matching the provided filter.
    /// </summary>
    /// <param name="scanEntryFilter">Filter for the scan history to query</param>
    /// <param name="recordPerPage">Number of history entries that should be returned per page (100 max)</param>
    /// <param name="pageToken"> Zero-based index of the page to return</param>
    /// <returns>FileProtectionQueryResult</returns>
    public FileProtectionQueryResult HistoryQuery(FileProtectionScanEntryFilter scanEntryFilter, int recordPerPage,
        int pageToken)
    {
        var fileProtectionQueryResult = new FileProtectionQueryResult();
        var filterJson = Json.Serialize(scanEntryFilter);
        using var scanEntryFilterUtf8 = new Utf8String(filterJson);
        var ret = PrineVanH.NgFileProtectionHistoryQuery(
            scanEntryFilterUtf8,
            scanEntryFilterUtf8.Length,
            recordPerPage,
            pageToken
        );
        // The returned pointer is native-allocated JSON. A null pointer is read as an empty
        // string.
        fileProtectionQueryResult = Json.Deserialize<FileProtectionQueryResult>(ret.GetUtf8String() ?? string.Empty);

        // The native string is freed only after it has been parsed. The error code travels inside
        // the JSON, so the check below runs after the free, and the buffer is released on failure
        // too.
        PrineVanH.NgFreeString(ret);
        NgException.ThrowOnNgError(fileProtectionQueryResult.Result, "Could not query history");

        return fileProtectionQueryResult;
    }

    /// <summary>
    /// Gets a JSON string listing metadata for all quarantined files.
    /// </summary>
    /// <returns>QuarantinedFiles</returns>
    public QuarantinedFiles ListQuarantinedFiles()
    {
        var quarantinedFilesPtr = PrineVanH.NgListQuarantinedFiles();
        var quarantinedFiles =
            Json.Deserialize<QuarantinedFiles>(quarantinedFilesPtr.GetUtf8String() ?? string.Empty);

        // Freed after the JSON has been copied into managed objects. The pointer must not be read
        // after this call.
        PrineVanH.NgFreeString(quarantinedFilesPtr);

        return quarantinedFiles;
    }

    /// <summary>
    /// Unquarantines the file with the given UUID. The file will be restored to its original location, with its original filename.
    /// The recovered file will no longer appear in the scan history (both the history query and the Malicious Files list), while the recovery action remains in the file protection history.
    /// </summary>
    /// <param name="fileUuid">UUID of the file to be unquarantined</param>
    /// <param name="overwrite">Overwrites the file to the file with the same name. If false and a file with the same name exists, a file timestamp is added to the restored file name</param>
    /// <exception cref="NgException"> if an error occurs</exception>
    public void UnquarantineFile(Guid fileUuid, bool overwrite = false) => UnquarantineFile(fileUuid, string.Empty, overwrite);

    /// <summary>
    /// Unquarantines the file to a given alternative location
    /// </summary>
    /// <param name="fileUuid">UUID of the file to unquarantine</param>
    /// <param name="restoreFolderPath">A path in which the restored file will be saved. If a folder path is not provided, the file will be restored to the original file location</param>
    /// <param name="overwrite">Overwrites the file if the destination file already exists</param>
    public void UnquarantineFile(Guid fileUuid, string restoreFolderPath, bool overwrite = false)
    {
        // The "D" format gives 32 hex digits and four hyphens, which is 36 ASCII bytes with no
        // braces. No length is passed, so this fixed form is what native code receives.
        var fileUuidAscii = System.Text.Encoding.ASCII.GetBytes(fileUuid.ToString("D"));
        // The one-argument overload sends string.Empty here, meaning restore to the original
        // location.
        using var restoreFolderPathUtf8 = new Utf8String(restoreFolderPath);
        NgException.ThrowOnNgError(
            PrineVanH.NgUnquarantineFile(fileUuidAscii, restoreFolderPathUtf8, restoreFolderPathUtf8.Length, overwrite),
            "Could not unquarantine file");
    }

    /// <summary>
    /// Deletes the file with the given UUID from quarantine.
    /// </summary>
    /// <param name="fileUuid">UUID of the file to be deleted</param>
    /// <exception cref="NgException"> if an error occurs</exception>
    public void DeleteQuarantinedFile(Guid fileUuid)
    {
        var fileUuidAscii = System.Text.Encoding.ASCII.GetBytes(fileUuid.ToString("D"));
        NgException.ThrowOnNgError(
            PrineVanH.NgDeleteQuarantinedFile(fileUuidAscii),
            "Could not delete quarantined file");
    }

    /// <summary>
    ///  Deletes all files in quarantine
    /// </summary>
    /// <exception cref="NgException"> if an error occurs</exception>
    public void DeleteAllQuarantinedFiles()
    {
        NgException.ThrowOnNgError(
            PrineVanH.NgDeleteAllQuarantinedFiles(),
            "Could not delete all quarantined files");
    }

    /// <summary>
    /// Deletes all entries from scan history matching the provided filter criteria
    /// </summary>
    /// <param name="scanEntryFilter">Filter for the scan history to delete</param>
    /// <exception cref="NgException"> if an error occurs</exception>
    public void HistoryDelete(FileProtectionScanEntryFilter scanEntryFilter)
    {
        var filterJson = Json.Serialize(scanEntryFilter);
        using var scanEntryFilterUtf8 = new Utf8String(filterJson);
        NgException.ThrowOnNgError(
            PrineVanH.NgFileProtectionHistoryDelete(scanEntryFilterUtf8, scanEntryFilterUtf8.Length),
            "Could not delete history");
    }

    /// <summary>
    /// Deletes single scan history entry specified by ID
    /// </summary>
    /// <param name="entryId"></param>
    /// <exception cref="NgException"> if an error occurs</exception>
    public void HistoryDeleteById(Guid entryId)
    {
        var entryIdAscii = System.Text.Encoding.ASCII.GetBytes(entryId.ToString("D"));
        NgException.ThrowOnNgError(
            PrineVanH.NgFileProtectionHistoryDeleteById(entryIdAscii),
            "Could not delete scan entry");
    }

    /// <summary>
    /// Retrieves the number of detected malicious files grouped by hour within the specified time range. Only Malware will be classified as detected.
    /// </summary>
    /// <param name="from">Start time of the range</param>
    /// <param name="to">End time of the range</param>
    /// <param name="scanStatus">(optional) The desired scan status of what should be included in the result</param>
    /// <returns>List of FileProtectionHourlyStats representing counts for each hour</returns>
    /// <exception cref="NgException">if an error occurs</exception>
    public List<FileProtectionHourlyStats> StatsGetHourlyDetectedCount(DateTime from, DateTime to, ScanStatus scanStatus = ScanStatus.Any)
    {
        // Both ends are converted to nanoseconds and then reinterpreted as unsigned for the native
        // call.
        var startTimestampNs = (ulong)DateTimeToNanosecondsConverter.ToNanoseconds(from);
        var stopTimestampNs = (ulong)DateTimeToNanosecondsConverter.ToNanoseconds(to);
        var entries = new List<FileProtectionHourlyStats>();
        // This is the unmanaged stride of one element. A ulong plus a uint with sequential layout
        // is 8 + 4 + 4 padding = 16 bytes, so element 2 starts at hourlyDataPtr + 32.
        var entrySize = Marshal.SizeOf<FileProtectionHourlyStats>();

        NgException.ThrowOnNgError(
            PrineVanH.NgFileProtectionStatsGetHourlyDetectedCount(
                startTimestampNs,
                stopTimestampNs,
                (int)scanStatus,
                (IntPtr hourlyDataPtr, nuint count, IntPtr _) =>
                {
                    // The native count is narrowed to int for the loop.
                    for (int i = 0, n = (int)count; i < n; ++i)
                    {
                        entries.Add(Marshal.PtrToStructure<FileProtectionHourlyStats>(hourlyDataPtr + i * entrySize));
                    }

                    return;
                },
                IntPtr.Zero),
            $"Could not get hourly detected count from {from:O} to {to:O}");

        return entries;
    }

    /// <summary>
    /// Set the trust level for one of the threat scanners.
    ///
    /// The default trust level depends on the scanner, so an explicit setting
    /// may be needed to reset the defaults.
    /// </summary>
    public void ScannerTrustLevel(Scanner scanner, ScannerTrustLevel trustLevel)
    {
        NgException.ThrowOnNgError(
            PrineVanH.NgSetScannerTrust(scanner, trustLevel),
            $"Failed to set {scanner} scanner trust");
    }

    /// <summary>
    /// Set the trust level for the Machine Learning scanner.
    ///
    /// The default trust level is Marginal.
    /// </summary>
    public ScannerTrustLevel TrustMl
    {
        set
        {
            NgException.ThrowOnNgError(
                PrineVanH.NgSetScannerTrust(Scanner.Ml, value),
                $"Failed to set {value} ML Scanner trust");
        }
    }

    /// <summary>
    /// Set the trust level for the PDF scanner.
    ///
    /// The default trust level is Marginal.
    /// </summary>
    public ScannerTrustLevel TrustPdf
    {
        set
        {
            NgException.ThrowOnNgError(
                PrineVanH.NgSetScannerTrust(Scanner.Pdf, value),
                $"Failed to set {value} PDF Scanner trust");
        }
    }

    /// <summary>
    /// Sets the maximum duration allowed for a file scan.
    /// Files that exceed this timeout will be terminated and reported as Marginal.
    /// </summary>
    /// <param name="timeout">Timeout to be set</param>
    /// <exception cref="ArgumentOutOfRangeException">if timeout is less than 0 or exceeds uint.MaxValue seconds</exception>
    /// <exception cref="NgException">if an error occurs</exception>
    public void SetFileScanTimeout(TimeSpan timeout)
    {
        // Negative spans are rejected here because the native call takes an unsigned value.
        if (timeout.Ticks < 0)
        {
            throw new ArgumentOutOfRangeException(nameof(timeout), "Scan timeout must be non-negative.");
        }

        // The cast truncates fractional seconds: 1.9 s becomes 1, and 500 ms becomes 0.
        var totalSeconds = (long)timeout.TotalSeconds;
        // The upper bound is uint.MaxValue, which is 4294967295 seconds, the largest value the
        // native parameter can hold.
        if (totalSeconds > uint.MaxValue)
        {
            throw new ArgumentOutOfRangeException(nameof(timeout), "Scan timeout exceeds uint.MaxValue seconds.");
        }

        NgException.ThrowOnNgError(PrineVanH.NgSetFileScanTimeout((uint)totalSeconds), $"Failed to set file scan timeout to {timeout}");
    }
}
