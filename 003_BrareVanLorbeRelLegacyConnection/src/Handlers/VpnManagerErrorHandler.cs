/*
 * Turns a VPN failure into one error log entry and one ErrorOccurred event. A raw ErrorCode is
 * first mapped to a VpnErrorType, and that overload does the rest of the work. For a
 * library-loading failure only, it first logs diagnostics about the entry assembly folder. These
 * list every file in the folder and say whether wintun.dll and wireguard.dll can be opened
 * exclusively. ReportError then logs the error and builds a VpnManagerError. RaiseError hands it
 * to subscribers with the connection, manager version and inner error.
 */
using BrareVan.LorbeRel.LegacyConnection.Common.Error;
using BrareVan.LorbeRel.LegacyConnection.Common.Mappers;
using BrareVan.LorbeRel.LegacyConnection.Common.VPN;
using Microsoft.Extensions.Logging;
using System;
using System.IO;
using BrareVan.Liberation.Configuration;
using BrareVan.LorbeRel.NetworkConfiguration.Results;

namespace BrareVan.LorbeRel.LegacyConnection.Common.Handlers;

public class VpnManagerErrorHandler : IVpnManagerErrorHandler
{
    private const string WintunDllName = "wintun.dll";
    private const string WireGuardDllName = "wireguard.dll";
    private readonly string _directoryPath;
    private readonly ILogger _logger;

    public VpnManagerErrorHandler(ILoggerFactory loggerFactory)
    {
        // The folder is resolved once at construction and reused for every diagnostic run.
        _directoryPath = SandboxAssembliesCache.EntryAssemblyDirectory();
        _logger = loggerFactory.CreateLogger<VpnManagerErrorHandler>();
    }

    public event EventHandler<VpnManagerErrorEventArgs>? ErrorOccurred;

    public void HandleAndRaiseError(ErrorCode errorCode, VpnConnection? connection, InnerErrorInfo errorInfo)
    {
        // An ErrorCode the mapper has no arm for throws ArgumentOutOfRangeException here, so no
        // log entry or event is produced.
        var errorType = errorCode.ToVpnErrorType();
        HandleAndRaiseError(errorType, connection, errorInfo);
    }

    public void HandleAndRaiseError(VpnErrorType error, VpnConnection? connection, InnerErrorInfo errorInfo)
    {
        // The readable label is chosen before any diagnostics run and goes into both the log entry
        // and the event message.
        var exceptionType = error.AsVpnErrorTypeString();
        if (error == VpnErrorType.TelioDllLoad)
        {
            LogFilesInDirectory(_directoryPath);
            LogFileLocked(_directoryPath, WintunDllName);
            LogFileLocked(_directoryPath, WireGuardDllName);
        }

        ReportError(connection, exceptionType, error, errorInfo);
    }

    private void ReportError(
        VpnConnection? connection,
        string exceptionType,
        VpnErrorType vpnErrorType,
        InnerErrorInfo errorInfo)
    {
        _logger.LogError("Vpn manager exception. Type: {ExceptionType}. {ErrorCode}: {Message}",
            exceptionType, vpnErrorType, errorInfo.ErrorMessage);

        // The event message carries the label and the enum's integer value. The VpnManagerError
        // inner text is "{type}: {message}". The caller's separate InnerError string travels on
        // the event args instead.
        RaiseError(new VpnManagerError(vpnErrorType,
                $"Telio exception. Type: {exceptionType}. Error Code: {(int)vpnErrorType}",
                $"{vpnErrorType}: {errorInfo.ErrorMessage}"),
            connection,
            errorInfo.ManagerVersion,
            errorInfo.InnerError);
    }

    private void RaiseError(VpnManagerError vpnManagerError, VpnConnection? connection,
        string managerVersion, string innerError)
    {
        // With no subscribers this does nothing. Handlers run synchronously on the thread that
        // reported the error.
        ErrorOccurred?.Invoke(
            this,
            new VpnManagerErrorEventArgs(vpnManagerError, connection, managerVersion, innerError));
    }

    /// <summary>
    /// Lists every file under the path, subfolders included. A missing folder makes GetFiles throw.
    /// </summary>
    private void LogFilesInDirectory(string path)
    {
        var files = Directory.GetFiles(path, "*.*", SearchOption.AllDirectories);
        var fileList = string.Join("\n", files);

        _logger.LogInformation("Files in {Path} folder: \n{Directories}", path, fileList);
    }

    private void LogFileLocked(string path, string fileName)
    {
        var file = new FileInfo(Path.Combine(path, fileName));

        try
        {
            // FileShare.None makes the open fail with IOException while any other handle is open,
            // and the stream is disposed at once. A missing file or folder also raises an
            // IOException subtype, so it is logged as locked as well.
            using var stream = file.Open(FileMode.Open, FileAccess.Read, FileShare.None);
        }
        catch (IOException e)
        {
            _logger.LogWarning("{File} is locked: {Error}", fileName, e.Message);
            return;
        }

        _logger.LogInformation("{File} is not locked", fileName);
    }
}
