/*
 * Wraps the exports of the native nsamw library behind managed methods, most of which take an int
 * handle that is passed through to the native call. Managed strings are copied into native memory
 * with AsIntPtr, passed in, then released with FreeMemory. Strings the library returns go through
 * GetResultAndFreePointer, which hands them back to AV_Free. Scan results arrive as JSON and are
 * mapped to ScanResult arrays, either returned directly or, for async scans, published through
 * MediatR from a native callback. Native log lines come in through a second callback and are
 * routed to ILogger by level. Init must run before ScanAsync, and SetupDebugCallback before native
 * logging reaches the logger.
 */
using System;
using MediatR;
using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Logging.Extensions;
using ThreatProtection.Wrapper.Configuration;
using ThreatProtectionService.Core.Interfaces.CrashReporting;
using ThreatProtectionService.Core.Interfaces.FileMonitor;
using ThreatProtectionService.Core.Messages;
using ThreatProtectionService.Core.Models.FileScanner;
using ThreatProtectionService.Infrastructure.Interfaces.Wrapper;
using ThreatProtectionService.Infrastructure.Models;
using ThreatProtection.Wrapper.Extensions;
using static ThreatProtection.Wrapper.Extensions.Wrappers;

namespace ThreatProtection.Wrapper.FileScanner;

/// <summary>
/// Implements both INsamw and IFileScannerLibrary, so callers of either interface reach the same
/// native calls.
/// </summary>
public class Nsamw : INsamw, IFileScannerLibrary
{
    /// <summary>
    /// Library name shared by every DllImport below; the runtime resolves the actual file from this
    /// base name.
    /// </summary>
    private const string ThreatProtectionAVLibrary = "nsamw";
    private readonly ILogger<Nsamw> _log;
    private readonly IMediator _mediator;
    private readonly ICrashReporting _crashReporting;
    private readonly ISupportedExtensionsHelper _supportedExtensionsHelper;
    
    private IntPtr _scanAsyncCallbackPointer;
    /// <summary>
    /// Holding the delegate in a field keeps it reachable while the native side still holds the
    /// pointer made from it in Init.
    /// </summary>
    private ScanAsyncCallbackDelegate? _scanAsyncCallbackDelegate;

    /// <summary>
    /// Set by SetupDebugCallback and read in Log, where it decides how level 2 messages are
    /// written.
    /// </summary>
    private bool _fullLogging;
    private IntPtr _loggerCallbackPointer;
    /// <summary>
    /// Kept in a field for the same reason as the scan delegate: the native logger holds only the
    /// raw pointer.
    /// </summary>
    private LoggerCallbackDelegate? _loggerCallbackDelegate;

    [System.Runtime.InteropServices.DllImport(ThreatProtectionAVLibrary, EntryPoint = "AV_Init", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    private static extern int AV_Init();

    [System.Runtime.InteropServices.DllImport(ThreatProtectionAVLibrary, EntryPoint = "AV_EnableScanner", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    private static extern void AV_EnableScanner(int handle, IntPtr scannerName);

    [System.Runtime.InteropServices.DllImport(ThreatProtectionAVLibrary, EntryPoint = "AV_DisableScanner", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    private static extern void AV_DisableScanner(int handle, IntPtr scannerName);

    [System.Runtime.InteropServices.DllImport(ThreatProtectionAVLibrary, EntryPoint = "AV_Version", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    private static extern IntPtr AV_Version();

    [System.Runtime.InteropServices.DllImport(ThreatProtectionAVLibrary, EntryPoint = "AV_Close", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    private static extern void AV_Close(int handle);

    [System.Runtime.InteropServices.DllImport(ThreatProtectionAVLibrary, EntryPoint = "AV_Scan", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    private static extern IntPtr AV_Scan(int handle, IntPtr filePath, IntPtr fileUrl, IntPtr scanAppId);

    [System.Runtime.InteropServices.DllImport(ThreatProtectionAVLibrary, EntryPoint = "AV_Scan_Async", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    private static extern IntPtr AV_Scan_Async(int handle, IntPtr scanCallback, IntPtr filePath, IntPtr fileUrl, IntPtr scanAppId, IntPtr userData);

    [System.Runtime.InteropServices.DllImport(ThreatProtectionAVLibrary, EntryPoint = "AV_SetLogger", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    private static extern void AV_SetLogger(IntPtr logger);

    [System.Runtime.InteropServices.DllImport(ThreatProtectionAVLibrary, EntryPoint = "AV_SetToken", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    private static extern void AV_SetToken(int handle, IntPtr token);

    [System.Runtime.InteropServices.DllImport(ThreatProtectionAVLibrary, EntryPoint = "AV_Get_Configuration", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    private static extern IntPtr AV_Get_Configuration(int handle);

    [System.Runtime.InteropServices.DllImport(ThreatProtectionAVLibrary, EntryPoint = "AV_GetSupportedFileExtensions", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    private static extern IntPtr AV_GetSupportedFileExtensions(int handle);

    [System.Runtime.InteropServices.DllImport(ThreatProtectionAVLibrary, EntryPoint = "AV_Cancel_ScanEx", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    private static extern void AV_Cancel_ScanEx(int handle, IntPtr scanContextId);

    [System.Runtime.InteropServices.DllImport(ThreatProtectionAVLibrary, EntryPoint = "AV_EnableScannerUpload", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    private static extern void AV_EnableScannerUpload(int handle, bool canUpload);

    [System.Runtime.InteropServices.DllImport(ThreatProtectionAVLibrary, EntryPoint = "AV_SetAPIBaseURL", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    private static extern void AV_SetAPIBaseURL(int handle, IntPtr baseURL);

    [System.Runtime.InteropServices.DllImport(ThreatProtectionAVLibrary, EntryPoint = "AV_Analytics_Destroy", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    private static extern int AV_Analytics_Destroy();

    [System.Runtime.InteropServices.DllImport(ThreatProtectionAVLibrary, EntryPoint = "AV_Analytics_Init", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    private static extern int AV_Analytics_Init(IntPtr dbPath, IntPtr appName, IntPtr appVersion,IntPtr fingerprint, bool isProd);

    [System.Runtime.InteropServices.DllImport(ThreatProtectionAVLibrary, EntryPoint = "AV_SetMlConfiguration", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    private static extern void AV_SetMlConfiguration(int handle, IntPtr modelPath);

    [System.Runtime.InteropServices.DllImport(ThreatProtectionAVLibrary, EntryPoint = "AV_TrustMlPrediction", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    private static extern void AV_TrustMlPrediction(int handle, int trustIndex);

    [System.Runtime.InteropServices.DllImport(ThreatProtectionAVLibrary, EntryPoint = "AV_SetDeviceLocationEx", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    private static extern void AV_SetDeviceLocationEx(int handle, IntPtr location);
    
    [System.Runtime.InteropServices.DllImport(ThreatProtectionAVLibrary, EntryPoint = "AV_Free", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    private static extern void AV_Free(IntPtr ptrToFree);

    private delegate void LoggerCallbackDelegate(IntPtr level, IntPtr message);

    private delegate void ScanAsyncCallbackDelegate(IntPtr id, IntPtr scanResult, IntPtr appScanId, IntPtr data);
    
    [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
    public delegate void ScanAsyncResult(IntPtr id, IntPtr scanResult);

    public Nsamw(ILogger<Nsamw> log, IMediator mediator,
        ICrashReporting crashReporting, ISupportedExtensionsHelper supportedExtensionsHelper)
    {
        _log = log;
        _mediator = mediator;
        _crashReporting = crashReporting;
        _supportedExtensionsHelper = supportedExtensionsHelper;
    }

    /// <summary>
    /// Replaces any earlier logger registration with a pointer to LoggerCallback; fullLogging only
    /// changes how level 2 messages are written.
    /// </summary>
    public void SetupDebugCallback(bool fullLogging)
    {
        _fullLogging = fullLogging;
        _loggerCallbackDelegate = LoggerCallback;
        _loggerCallbackPointer = _loggerCallbackDelegate.AsIntPtr();
        AV_SetLogger(_loggerCallbackPointer);
    }

    public void UnsetDebugCallback()
    {
        // Passing a null pointer turns off native logging; the delegate field is left as it was.
        AV_SetLogger(IntPtr.Zero);
    }

    /// <summary>
    /// Builds the async scan callback pointer before AV_Init runs, and returns AV_Init's int result
    /// unchanged.
    /// </summary>
    public int Init()
    {
        _log.LogInformationForReport("Initialize Nsamw {CurrentDirectory}", Environment.CurrentDirectory);
        _scanAsyncCallbackDelegate = ScanAsyncCallback;
        // Until this line runs the pointer is IntPtr.Zero, which is what ScanAsync would hand to
        // the native side if called before Init.
        _scanAsyncCallbackPointer = _scanAsyncCallbackDelegate.AsIntPtr();
        return AV_Init();
    }

    public void Disable(int handle)
    {
        AV_Close(handle);
    }

    public void EnableScanner(int handle, string scannerName)
    {
        var scannerStr = scannerName.AsIntPtr();
        AV_EnableScanner(handle, scannerStr);
    }

    public void DisableScanner(int handle, string scannerName)
    {
        var scannerStr = scannerName.AsIntPtr();
        AV_DisableScanner(handle, scannerStr);
    }

    /// <summary>
    /// Blocking scan: the JSON the library returns is mapped to ScanResult objects, and the scan id
    /// is sent as its Guid string.
    /// </summary>
    public ScanResult[] Scan(int handle, string filePath, string fileUrl, Guid scanId)
    {
        _log.LogInformationForReport("[Nsawn] handle: {Handle}, file path [{FilePath}]", handle, filePath);
        var filePathStr = filePath.AsIntPtr();
        var fileUrlStr = fileUrl.AsIntPtr();
        var scanIdStr = scanId.ToString().AsIntPtr();
        var resultPtr = AV_Scan(handle, filePathStr, fileUrlStr, scanIdStr);
        // The result string is copied into managed memory before the native buffer is freed, so it
        // stays valid afterwards.
        var result = GetResultAndFreePointer(resultPtr);
        filePathStr.FreeMemory();
        fileUrlStr.FreeMemory();
        scanIdStr.FreeMemory();
        _log.LogInformationForReport("[Nsawn] Result: {Result}", result);
        // A null result, for example when AV_Scan returns a null pointer, becomes an empty array,
        // so callers get no results rather than null.
        var scanResponse = result?.MapT<WrapperScanResponse[]>() ?? [];
        return WrapperMapper.MapArray(scanResponse);
    }

    /// <summary>
    /// Starts a scan and returns the id the library reports; the results arrive later through
    /// ScanAsyncCallback.
    /// </summary>
    public Guid ScanAsync(int handle, string filePath, string fileUrl, Guid scanId)
    {
        try
        {
            var filePathStr = filePath.AsIntPtr();
            var fileUrlStr = fileUrl.AsIntPtr();
            var scanIdStr = scanId.ToString().AsIntPtr();
            // The last argument is the user data pointer, always zero here; the callback receives
            // it back as data and ignores it.
            var resultPtr = AV_Scan_Async(handle, _scanAsyncCallbackPointer, filePathStr, fileUrlStr, scanIdStr, IntPtr.Zero);
            var id = GetResultAndFreePointer(resultPtr);
            filePathStr.FreeMemory();
            fileUrlStr.FreeMemory();
            scanIdStr.FreeMemory();
            // A null or blank id gives Guid.Empty, and malformed text makes Guid.Parse throw into
            // the catch below, which also ends in Guid.Empty.
            return string.IsNullOrWhiteSpace(id) ? Guid.Empty : Guid.Parse(id);
        }
        catch (Exception exc)
        {
            // Null-conditional calls keep the error path from throwing a second time if a
            // dependency is null.
            _log?.LogErrorForReport(exc, "Failed to call ScanAsync");
            _crashReporting?.SendException(exc);
        }

        return Guid.Empty;
    }

    public void CancelScan(int handle, Guid scanId)
    {
        var scanIdStr = scanId.ToString().AsIntPtr();
        AV_Cancel_ScanEx(handle, scanIdStr);
        scanIdStr.FreeMemory();
    }

    public void SetToken(int handle, string token)
    {
        var tokenStr = token.AsIntPtr();
        AV_SetToken(handle, tokenStr);
        tokenStr.FreeMemory();
    }

    /// <summary>
    /// If the library returns no string, the version falls back to "0".
    /// </summary>
    public string Version()
    {
        var resultPtr = AV_Version();
        return GetResultAndFreePointer(resultPtr) ?? "0";
    }

    public void GetSupportedExtensions(int handle)
    {
        var resultPtr = AV_GetSupportedFileExtensions(handle);
        var result = GetResultAndFreePointer(resultPtr);
        // When the library gives null or empty text, the extensions already held by the helper are
        // left as they are.
        if (string.IsNullOrEmpty(result))
        {
            return;
        }
        _supportedExtensionsHelper.SetSupportedExtensions(result);
    }

    /// <summary>
    /// Entry point the native logger calls; a message that reads as null is dropped, and the level
    /// pointer's value is used as an int.
    /// </summary>
    private void LoggerCallback(IntPtr level, IntPtr message)
    {
        if (message.GetString() is { } log)
        {
            Log(level.ToInt32(), log);
        }
    }

    /// <summary>
    /// Runs when the library completes an async scan; the id it reports matches the Guid that
    /// ScanAsync returned for that scan.
    /// </summary>
    private void ScanAsyncCallback(IntPtr id, IntPtr json, IntPtr scan_id_app, IntPtr data)
    {
        var idStr = id.GetString();
        // A null id is published as Guid.Empty, but an id that is not a valid Guid makes
        // Guid.Parse throw inside the callback.
        var scanId = idStr is not null ? Guid.Parse(idStr) : Guid.Empty;
        // A null or empty-pointer JSON string maps to an empty array, so subscribers always get a
        // non-null ScanResult list.
        var results = (json.GetString()?.MapT<WrapperScanResponse[]>() ?? []);
        var scanResults = WrapperMapper.MapArray(results);
        var appScanId = scan_id_app.GetString();
        _ = appScanId is not null ? Guid.Parse(appScanId) : Guid.Empty;
        // The message carries only the scan id and results; the app scan id read above is not
        // included.
        _mediator.Publish(new ScanAsyncResultMessage()
        {
            Id = scanId,
            ScanResult = scanResults
        });
    }

    /// <summary>
    /// Passes the flag straight to AV_EnableScannerUpload without any checks.
    /// </summary>
    public void SetDeepScanStatus(int handle, bool enabled)
    {
        AV_EnableScannerUpload(handle, enabled);
    }

    public void SetBaseApiUrl(int handle, string url)
    {
        IntPtr urlPtr = url.AsIntPtr();
        AV_SetAPIBaseURL(handle, urlPtr);
        urlPtr.FreeMemory();
    }

    public void StopAnalytics()
    {
        AV_Analytics_Destroy();
    }

    /// <summary>
    /// All four strings are copied to native memory for the duration of the call and freed
    /// afterwards; the int status from AV_Analytics_Init is discarded.
    /// </summary>
    public void InitAnalytics(string dbPath, string appName, string appVersion, string fingerPrint, bool isProd)
    {
        var dbPathStr = dbPath.AsIntPtr();
        var appNameStr = appName.AsIntPtr();
        var appVersionStr = appVersion.AsIntPtr();
        var fingerPrintStr = fingerPrint.AsIntPtr();
        AV_Analytics_Init(dbPathStr, appNameStr, appVersionStr, fingerPrintStr, isProd);
        dbPathStr.FreeMemory();
        appNameStr.FreeMemory();
        appVersionStr.FreeMemory();
        fingerPrintStr.FreeMemory();
    }

    public void SetMlConfiguration(int handle, string path)
    {
        var pathStr = path.AsIntPtr();
        AV_SetMlConfiguration(handle, pathStr);
        pathStr.FreeMemory();
    }

    /// <summary>
    /// trustIndex is forwarded as is; no range check is made here.
    /// </summary>
    public void SetTrustMlPrediction(int handle, int trustIndex)
    {
        AV_TrustMlPrediction(handle, trustIndex);
    }

    public void SetDeviceLocationCountry(int handle, string country)
    {
        var locationStr = country.AsIntPtr();
        AV_SetDeviceLocationEx(handle, locationStr);
        locationStr.FreeMemory();
    }

    /// <summary>
    /// Maps native levels: 0 to error, 1 to warning, 2 to debug. Any other level is ignored without
    /// output, so a level 3 message is never logged.
    /// </summary>
    private void Log(int level, string message)
    {
        switch (level)
        {
            case 0:
                _log.LogErrorForReport("[NsamwInternal] {Message}", message);
                break;
            case 1:
                _log.LogWarningForReport("[NsamwInternal] {Message}", message);
                break;
            case 2:
                // With full logging on, debug lines are raised to Information with a DEBUG prefix;
                // otherwise they go to Trace. For example, level 2 with _fullLogging false is
                // written only when Trace is enabled.
                if (_fullLogging)
                {
                    _log.LogInformationForReport("DEBUG: [NsamwInternal] {Message}", message);
                }
                else
                {
                    _log.LogTrace("[NsamwInternal] {Message}", message);
                }

                break;
        }
    }

    /// <summary>
    /// The native library owns the returned buffer, so it is freed with AV_Free after the string
    /// has been copied into managed memory. The pointer must not be used after this call returns.
    /// </summary>
    private string? GetResultAndFreePointer(IntPtr resultPtr)
    {
        var result = resultPtr.GetString();
        AV_Free(resultPtr);
        return result;
    }
}
