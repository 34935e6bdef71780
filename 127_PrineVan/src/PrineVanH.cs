/*
 * Declares the managed P/Invoke entry points into one native library: engine lifecycle, file
 * protection and quarantine, web protection rules and statistics, system scans, AI agent
 * protection, and registration of event and log callbacks. Most calls return a Result code. Text
 * goes in either as an IntPtr plus length or as a marshaled string, and replies come back through
 * out IntPtr pointers. Callbacks are delegate types that the native side invokes, and the
 * marshaled function pointer does not keep its delegate alive. The caller must therefore hold a
 * managed reference to each registered delegate for as long as the library may call it.
 */
using System.Collections.Concurrent;
using System.Runtime.InteropServices;
using Microsoft.Extensions.Logging;
using System;
using PrineVan.Bindings;

namespace PrineVan;

/// <summary>
/// P/Invoke surface for the native engine (the wrappers call it through PrineVanH). Every import uses Cdecl, so the delegate types passed as
/// callbacks are declared Cdecl as well, to match the native side.
/// </summary>
public class PrineVanNative
{
    /// <summary>
    /// Bare file name, resolved through the runtime's native library search on the first call to
    /// any import; a missing library surfaces then as DllNotFoundException, not when the class
    /// loads.
    /// </summary>
    private const string Dll = "prinevan.dll";

    [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
    public static extern Result NgCreate(IntPtr config);

    [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
    public static extern Result NgDestroy();

    /// <summary>
    /// Each string goes in as a pointer with a separate length, so the caller allocates or pins the
    /// buffers and keeps them valid for the call. enableHistory has no MarshalAs, so it marshals as
    /// a 4-byte Win32 BOOL, unlike the I1 booleans further down.
    /// </summary>
    [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
    public static extern Result NgEnableFileProtection(
        IntPtr quarantineFolder,
        ulong quarantineFolderLen,
        IntPtr driverName,
        ulong driverNameLen,
        IntPtr driverAltitude,
        ulong driverAltitudeLen,
        bool enableHistory);

    [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
    public static extern Result NgDisableFileProtection();

    [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
    public static extern Result NgStartFileProtection();

    [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
    public static extern Result NgStopFileProtection();

    [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
    public static extern Result NgInstallFilesystemDriver();

    [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
    public static extern Result NgUninstallFilesystemDriver();

    [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
    public static extern Result NgEnableWebProtection(IntPtr driverName, ulong driverNameLen);

    [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
    public static extern Result NgDisableWebProtection();

    [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
    public static extern Result NgWebProtectionDriverInstall();

    [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
    public static extern Result NgWebProtectionDriverUninstall();

    [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
    public static extern Result NgWebProtectionDriverStart();

    [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
    public static extern Result NgWebProtectionDriverStop();

    [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
    public static extern Result NgWebProtectionStart();

    [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
    public static extern Result NgWebProtectionStop();

    /// <summary>
    /// NgFreeString returns nothing while NgManglerFree returns a Result; both take a single
    /// pointer and are the only release-style entry points declared here.
    /// </summary>
    [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
    public static extern void NgFreeString(IntPtr str);

    [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
    public static extern Result NgManglerFree(IntPtr str);

    /// <summary>
    /// The struct is passed by reference so the native side fills the caller's VersionPtr in place,
    /// and there is no Result to check.
    /// </summary>
    [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
    public static extern void NgGetVersion(ref VersionPtr version);

    [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
    public static extern Result NgSetApiToken(IntPtr token, ulong tokenSize);

    [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
    public static extern Result NgSetApiUrl(IntPtr url, ulong urlSize);

    [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
    public static extern Result NgSetPdpUrl(IntPtr url, ulong urlSize);

    [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
    public static extern Result NgSetLogLevel(LogLevel level);

    [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
    public static extern Result NgEnableScanner(Scanner scanner, bool enable);

    [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
    public static extern Result NgAllowFileUpload(bool allow);

    [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
    public static extern Result NgSetScannerTrust(Scanner scanner, ScannerTrustLevel trust);

    [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
    public static extern Result NgSetFileScanTimeout(uint timeoutSeconds);

    /// <summary>
    /// The uuid goes in as pointer plus size here, whereas the quarantine calls below take a uuid
    /// as a raw byte array with no size.
    /// </summary>
    [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
    public static extern Result NgCancelFileScan(IntPtr uuid, ulong uuidSize);

    /// <summary>
    /// Returns a raw pointer instead of a Result, so the caller gets no status code, only the
    /// pointer.
    /// </summary>
    [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
    public static extern IntPtr NgListQuarantinedFiles();

    /// <summary>
    /// file_uuid marshals as a pointer to the array's first byte with no length beside it, so the
    /// array must be the size the native side reads; overwrite marshals as a 4-byte BOOL.
    /// </summary>
    [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
    public static extern Result NgUnquarantineFile(byte[] file_uuid, IntPtr restoreFolderPath,
                                            ulong restoreFolderPathSize, bool overwrite);

    [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
    public static extern Result NgDeleteQuarantinedFile(byte[] file_uuid);

    [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
    public static extern Result NgDeleteAllQuarantinedFiles();

    /// <summary>
    /// Paged query where recordPerPage and pageToken are plain ints and the filter goes in as
    /// pointer plus size; the result comes back as a raw pointer rather than a Result.
    /// </summary>
    [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
    public static extern IntPtr NgFileProtectionHistoryQuery(
        IntPtr scanEntryFilter,
        ulong filterSize,
        int recordPerPage,
        int pageToken);

    [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
    public static extern Result NgFileProtectionHistoryDelete(
        IntPtr scanEntryFilter,
        ulong filterSize);

    [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
    public static extern Result NgFileProtectionHistoryDeleteById(
        byte[] entryId);

    /// <summary>
    /// hourlyDataCount is UIntPtr, matching a pointer-sized native count, and userData is an opaque
    /// pointer whose counterpart the query below takes.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void NgFileProtectionHourlyStatsCallback(
        IntPtr hourlyData,
        UIntPtr hourlyDataCount,
        IntPtr userData);

    /// <summary>
    /// The time bounds here are unsigned 64-bit and scanStatus is a plain int, whereas the web
    /// protection variant takes signed 64-bit timestamps and also returns an error code through an
    /// out uint.
    /// </summary>
    [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
    public static extern Result NgFileProtectionStatsGetHourlyDetectedCount(
        ulong fromNs,
        ulong toNs,
        int scanStatus,
        NgFileProtectionHourlyStatsCallback callback,
        IntPtr userData);

    /// <summary>
    /// Managed strings without a CharSet marshal as null-terminated ANSI strings (UTF-8 off
    /// Windows), and the reply comes back as a native pointer in jsonPtr for the caller to read
    /// after the call.
    /// </summary>
    [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
    public static extern Result NgWebProtectionSetFeatureConfig(
        string features,
        out IntPtr jsonPtr);

    [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
    public static extern Result NgWebProtectionSetLang(
        string lang,
        out IntPtr jsonPtr);

    [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
    public static extern Result NgWebProtectionEnableErrorLogging(out IntPtr jsonPtr);

    [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
    public static extern Result NgWebProtectionDisableErrorLogging(out IntPtr jsonPtr);

    [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
    public static extern Result NgWebProtectionEnableExtendedErrorLogging(out IntPtr jsonPtr);

    [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
    public static extern Result NgWebProtectionDisableExtendedErrorLogging(out IntPtr jsonPtr);

    [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
    public static extern Result NgWebProtectionCategoriesGet(out IntPtr jsonPtr);

    /// <summary>
    /// MarshalAs I1 sends enable as a single byte, matching a C bool, unlike the defaulted 4-byte
    /// booleans above.
    /// </summary>
    [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
    public static extern Result NgWebProtectionCategoriesSetEnable(
        out IntPtr jsonPtr,
        uint id,
        [MarshalAs(UnmanagedType.I1)] bool enable);

    /// <summary>
    /// SizeParamIndex = 2 ties the array's length to ids_count (jsonPtr is index 0, ids index 1),
    /// so the caller passes ids.Length; for example, ids {3, 7} goes with ids_count 2.
    /// </summary>
    [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
    public static extern Result NgWebProtectionCategoriesSetEnableMultiple(
        out IntPtr jsonPtr,
        [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U4, SizeParamIndex = 2)]
        uint[] ids,
        int ids_count,
        [MarshalAs(UnmanagedType.I1)] bool enable);

    [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
    public static extern Result NgWebProtectionUserFilterClear(out IntPtr jsonPtr);

    [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
    public static extern Result NgWebProtectionUserFilterClearOne(
        out IntPtr jsonPtr,
        uint refId);

    /// <summary>
    /// Category ids go in here as one string rather than as an array like the multiple-enable call
    /// above.
    /// </summary>
    [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
    public static extern Result NgWebProtectionUserFilterClearCategoriesForOne(
        out IntPtr jsonPtr,
        uint refId,
        string catIds);

    [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
    public static extern Result NgWebProtectionUserFilterSetMultipleCategoriesForReferrer(
        out IntPtr jsonPtr,
        uint refId,
        string catIds,
        [MarshalAs(UnmanagedType.I1)] bool enable);

    [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
    public static extern Result NgWebProtectionUserFilterSetMultipleCategoriesForUrl(
        out IntPtr jsonPtr,
        uint refId,
        uint urlId,
        string catIds,
        [MarshalAs(UnmanagedType.I1)] bool enable);

    [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
    public static extern Result NgWebProtectionStatsClear(out IntPtr jsonPtr);

    [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
    public static extern Result NgWebProtectionStatsClearBlockedAttemptsByCategories(
        out IntPtr jsonPtr,
        string categoryIds);

    [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
    public static extern Result NgWebProtectionStatsClearCategoriesForOne(
        out IntPtr jsonPtr,
        uint refererId,
        string categoryIds);

    [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
    public static extern Result NgWebProtectionStatsClearTtl(
        out IntPtr jsonPtr,
        uint days);

    [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
    public static extern Result NgWebProtectionStatsEnableAnalytics(out IntPtr jsonPtr);

    [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
    public static extern Result NgWebProtectionStatsDisableAnalytics(out IntPtr jsonPtr);

    [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
    public static extern Result NgWebProtectionStatsGetCounters(
        out IntPtr jsonPtr,
        string categoryIds);

    [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
    public static extern Result NgWebProtectionStatsGetDetectedCount(
        out IntPtr jsonPtr,
        string categoryIds,
        uint days);

    [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
    public static extern Result NgWebProtectionStatsGetReferer(
        out IntPtr jsonPtr,
        uint refererId);

    [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
    public static extern Result NgWebProtectionStatsGetReferersList(
        out IntPtr jsonPtr,
        string categoryIds);

    [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
    public static extern Result NgWebProtectionStatsHaveChanges(
        out IntPtr jsonPtr,
        string categoryIds);

    /// <summary>
    /// Same shape as the file protection hourly callback, but a separate delegate type, so each
    /// stats query keeps its own delegate.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void NgManglerHourlyStatsCallback(
        IntPtr hourlyData,
        UIntPtr hourlyDataCount,
        IntPtr userData);

    /// <summary>
    /// Beside the Result, errorCode is an out value the native side writes, giving a second status
    /// channel for this query.
    /// </summary>
    [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
    public static extern Result NgWebProtectionStatsGetHourlyDetectedCount(
        long fromUnixTimestampUtc,
        long toUnixTimestampUtc,
        NgManglerHourlyStatsCallback callback,
        IntPtr userData,
        out uint errorCode);

    [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
    public static extern Result NgGetBrowserList(out IntPtr jsonPtr);

    [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
    public static extern Result NgEnableSystemProtection();

    [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
    public static extern Result NgDisableSystemProtection();

    /// <summary>
    /// userSid goes in as pointer plus size, and the answer comes back through result, an out
    /// pointer filled by the native side.
    /// </summary>
    [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
    public static extern Result NgSystemProtectionGetVulnerableApps(
        IntPtr userSid,
        ulong userSidSize,
        out IntPtr result);

    /// <summary>
    /// scanPath is a bare pointer with no length, unlike the other path parameters, so the buffer
    /// must carry whatever terminator the native side reads.
    /// </summary>
    [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
    public static extern Result NgStartSystemScan(IntPtr scanPath);

    [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
    public static extern Result NgCancelSystemScan();

    [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
    public static extern Result NgEnableAiAgentProtection(IntPtr hookClientPath, ulong hookClientPathLength);

    [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
    public static extern Result NgDisableAiAgentProtection();

    [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
    public static extern Result NgAiAgentProtectionStart();

    [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
    public static extern Result NgAiAgentProtectionStop();

    [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
    public static extern IntPtr NgAiAgentProtectionGetAgents();

    [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
    public static extern Result NgAiAgentProtectionInstallHooks();

    [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
    public static extern Result NgAiAgentProtectionRemoveHooks();

    [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
    public static extern Result NgAiAgentProtectionSetAllowList(IntPtr entriesJson, ulong entriesJsonLength);

    /// <summary>
    /// The event payload arrives as a pointer and length rather than as a marshaled string, so the
    /// handler converts it itself.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void OnAiAgentEventDelegate(IntPtr eventJson, ulong eventJsonLength);

    /// <summary>
    /// Each NgSetOn... call turns its delegate into a native function pointer. If that delegate is
    /// garbage collected while still registered, a later native call jumps into freed memory, so
    /// the caller keeps the delegate in a field.
    /// </summary>
    [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
    public static extern Result NgSetOnAiAgentEvent(OnAiAgentEventDelegate cb);

    [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
    public static extern Result NgSetOnScanStartEvent(OnScanStartEventDelegate cb);

    [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
    public static extern Result NgSetOnMalwareDetectedEvent(OnMalwareDetectedEventDelegate cb);

    [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
    public static extern Result NgSetOnMalwareDeletedEvent(OnMalwareDeletedEventDelegate cb);

    [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
    public static extern Result NgSetOnScanEndEvent(OnScanEndEventDelegate cb);

    [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
    public static extern Result NgSetOnTokenErrorEvent(OnTokenErrorEventDelegate cb);

    [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
    public static extern Result NgSetOnPinningErrorEvent(OnPinningErrorEventDelegate cb);

    /// <summary>
    /// The int return is the only verdict channel back to the native side; user mirrors the pointer
    /// taken by NgSetBinaryCertificateValidator, and path arrives with a UIntPtr size.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate int BinaryCertificateValidatorDelegate(
        IntPtr user,
        IntPtr path,
        UIntPtr pathSize,
        IntPtr fileHandle,
        IntPtr details);

    /// <summary>
    /// validator is nullable, and passing null sends a null function pointer to the native side.
    /// </summary>
    [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
    public static extern Result NgSetBinaryCertificateValidator(
        BinaryCertificateValidatorDelegate? validator,
        IntPtr user);

    [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
    public static extern Result NgReportBootstrapValidation(IntPtr record);

    [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
    public static extern Result NgReportBootstrapValidationDuration(ulong durationUs);

    [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
    public static extern Result NgSetOnSystemScanProgressEvent(OnSystemScanProgressEventDelegate cb);

    [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
    public static extern Result NgSetOnSystemScanCompletedEvent(OnSystemScanCompletedEventDelegate cb);

    /// <summary>
    /// Each log record arrives as a timestamp, a level, source and message as pointer plus length,
    /// and a pointer to numberOfFields field entries, all decoded by the handler.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void OnLogEventDelegate(ulong timestamp,
                                            LogLevel level,
                                            IntPtr source,
                                            ulong sourceLength,
                                            IntPtr message,
                                            ulong messageLength,
                                            IntPtr fieldsPtr, int numberOfFields);

    /// <summary>
    /// Unlike the event registrations this returns void, so a failed registration has no Result to
    /// report.
    /// </summary>
    [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
    public static extern void NgSetLogCallback(OnLogEventDelegate cb);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void OnTokenErrorEventDelegate(ulong error);

    /// <summary>
    /// in makes the parameter a read-only reference to the FileInfoPtr struct the native side
    /// passes by pointer.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void OnScanStartEventDelegate(in FileInfoPtr fileInfo);

    /// <summary>
    /// ref byte action is a writable one-byte slot, so whatever the handler stores there is visible
    /// to the native side after the callback returns.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void OnMalwareDetectedEventDelegate(in FileInfoPtr fileInfo, IntPtr data, ulong dataLength, ref byte action);

    /// <summary>
    /// Delivers the file info and the Result of the deletion, with no payload buffer.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void OnMalwareDeletedEventDelegate(in FileInfoPtr fileName, Result result);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void OnScanEndEventDelegate(in FileInfoPtr fileInfo, IntPtr data, ulong dataLength);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void OnSystemScanProgressEventDelegate(in SystemScanProgressPtr progress);

    /// <summary>
    /// Receives the final progress struct together with the scan's Result.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void OnSystemScanCompletedEventDelegate(in SystemScanProgressPtr finalStats, Result result);

    /// <summary>
    /// Takes no arguments, so the handler learns only that the event fired.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void OnPinningErrorEventDelegate();
}
