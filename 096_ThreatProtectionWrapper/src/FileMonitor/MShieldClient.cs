/*
 * Connects the service to the native mshield filter library through P/Invoke. Init hands the
 * library a configuration struct plus managed callbacks for scanning, post-scan, timeout
 * extension, logging and disconnect, while Disable, DeleteFile and Version each forward to one
 * native export. Native log messages come back through LoggerCallback, which reads the
 * full-logging flag saved by Init. Results are reduced to bool by keeping only the HResult's
 * Succeeded flag.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Logging.Extensions;
using PInvoke;
using ThreatProtection.Wrapper.Configuration;
using ThreatProtection.Wrapper.Extensions;
using ThreatProtectionService.Core.Models.FileMonitor;
using ThreatProtectionService.Infrastructure;
using ThreatProtectionService.Infrastructure.FileMonitor;
using ThreatProtectionService.Infrastructure.FileScanner;
using ThreatProtectionService.Infrastructure.Interfaces;
using ThreatProtectionService.Infrastructure.Interfaces.Wrapper;

namespace ThreatProtection.Wrapper.FileMonitor;

public class MShieldClient : IMShieldClient
{
    /// <summary>
    /// Starts the filter connection with the named driver; the config struct is passed by value and
    /// each delegate is marshaled as a native function pointer.
    /// </summary>
    [DllImport(ThreatProtectionMShieldLibrary, EntryPoint = "FilterInit", CallingConvention = CallingConvention.Cdecl)]
    public static extern HResult FilterInit(
        [MarshalAs(UnmanagedType.LPWStr)] string driverName,
        Contracts.FileMonitor.ShieldConfig config,
        FileScanningAdapter.ScanDelegate scanner,
        FileMonitoringAdapter.PostScanDelegate postscan,
        FileMonitoringAdapter.ExtendTimeoutDelegate extendTimeout,
        LoggerCallbackDelegate logger,
        FileMonitoringAdapter.DisconnectNotifyDelegate disconnectNotify);

    [DllImport(ThreatProtectionMShieldLibrary, EntryPoint = "ClientDisconnect", CallingConvention = CallingConvention.Cdecl)]
    public static extern HResult ClientDisconnect();

    [DllImport(ThreatProtectionMShieldLibrary, EntryPoint = "ShieldDeleteFile", CallingConvention = CallingConvention.Cdecl)]
    public static extern HResult ShieldDeleteFile(
        [MarshalAs(UnmanagedType.LPWStr)] string filePath);
        
    [DllImport(ThreatProtectionMShieldLibrary, EntryPoint = "GetMshieldVersion", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
    public static extern IntPtr GetMshieldVersion();

    /// <summary>
    /// Signature native code calls to log: level is an integer that LoggerCallback maps to a
    /// severity, and message arrives as a wide string.
    /// </summary>
    public delegate void LoggerCallbackDelegate(
        int level, 
        [MarshalAs(UnmanagedType.LPWStr)] string message);
    
    private const string ThreatProtectionMShieldLibrary = "mshieldclient.dll";
    private const string DriverName = "mshield";

    private readonly ILogger<MShieldClient> _log;
    private readonly IFileProtectionDeveloperEventsLogger _developerEventsLogger;
    /// <summary>
    /// Holds the logger delegate given to native code, so it stays reachable for the garbage
    /// collector while the library may still call it.
    /// </summary>
    private LoggerCallbackDelegate _loggerCallbackDelegate;
    private bool _fullLogging;
        
    public MShieldClient(ILogger<MShieldClient> log, IFileProtectionDeveloperEventsLogger developerEventsLogger)
    {
        _log = log;
        _developerEventsLogger = developerEventsLogger;
        _log.LogInformationForReport("Initialize MShieldClient {CurrentDirectory}", Environment.CurrentDirectory);
    }

    public bool Init(
        MonitorConfig config,
        FileScanningAdapter.ScanDelegate scanner,
        FileMonitoringAdapter.PostScanDelegate postScan,
        FileMonitoringAdapter.ExtendTimeoutDelegate extendTimeout,
        FileMonitoringAdapter.DisconnectNotifyDelegate disconnectNotify)
    {
        _loggerCallbackDelegate = LoggerCallback;
        // Set before FilterInit so any callback the library makes from then on sees the current
        // flag.
        _fullLogging = config.FullLogging;

        return FilterInit(
            DriverName, 
            WrapperMapper.Map(config),
            scanner,
            postScan,
            extendTimeout,
            _loggerCallbackDelegate,
            disconnectNotify).Succeeded;
    }

    public bool Disable()
        => ClientDisconnect().Succeeded;

    public bool DeleteFile(string path)
    {
        var result = ShieldDeleteFile(path);
        var shieldDeleteFileMessage = $"ShieldDeleteFile RESULT: Succeeded: {result.Succeeded} Int32: {result.AsInt32}, UInt32: {result.AsUInt32}, Value: {result.Value}";
        // Both outcomes go to the developer event log and are told apart by event id: 5001 on
        // success, 5002 on failure.
        _developerEventsLogger.LogError(result.Succeeded ? 5001 : 5002, shieldDeleteFileMessage);
        // Failures are also written to the report log with the same message.
        if (!result.Succeeded)
        {
            _log.LogErrorForReport(shieldDeleteFileMessage);
        }
        return result.Succeeded;
    }

    /// <summary>
    /// The native export returns a pointer to the version text, which GetString turns into a
    /// managed string.
    /// </summary>
    public string Version()
        => GetMshieldVersion().GetString();

    private void LoggerCallback(int level, [MarshalAs(UnmanagedType.LPWStr)] string message)
    {
        // Null messages from native code are ignored.
        if (message == null)
        {
            return;
        }
        // With full logging on, levels 0 to 3 become report entries at information (tagged DEBUG),
        // error, warning and information; with it off, every level is written at Debug only. For
        // example, level 1 with full logging off becomes a Debug entry.
        switch (level)
        {
            case 0:
                if (_fullLogging)
                {
                    _log.LogInformationForReport("[MshieldInternal] DEBUG: {Message}", message);
                }
                else
                {
                    _log.LogDebug("[MshieldInternal] {Message}", message);
                }
                break;
            case 1:
                if (_fullLogging)
                {
                    _log.LogErrorForReport("[MshieldInternal] {Message}", message);
                }
                else
                {
                    _log.LogDebug("[MshieldInternal] {Message}", message);
                }
                break;
            case 2:
                if (_fullLogging)
                {
                    _log.LogWarningForReport("[MshieldInternal] {Message}", message);
                }
                else
                {
                    _log.LogDebug("[MshieldInternal] {Message}", message);
                }
                break;
            case 3:
                if (_fullLogging)
                {
                    _log.LogInformationForReport("[MshieldInternal] {Message}", message);
                }
                else
                {
                    _log.LogDebug("[MshieldInternal] {Message}", message);
                }
                break;
            // Levels outside 0 to 3 are still logged and tagged as unknown level.
            default:
                if (_fullLogging)
                {
                    _log.LogInformationForReport("[MshieldInternal] Unknown level: {Message}", message);
                }
                else
                {
                    _log.LogDebug("[MshieldInternal] Unknown level: {Message}", message);
                }
                break;
        }
    }
}
