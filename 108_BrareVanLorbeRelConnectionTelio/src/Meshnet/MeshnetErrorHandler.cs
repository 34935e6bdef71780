/*
 * Turns Telio error messages from meshnet into MeshnetError events carrying a category, a
 * formatted message, the Telio assembly version and the connector's last Telio error.
 * HandleAndRaiseTelioErrorFromMeshnet chooses the category from the error code and calls
 * ReportError, which builds the strings and raises MeshnetErrorOccurred. Library-loading errors
 * first log the files under the entry assembly directory and whether the two native DLLs can be
 * opened exclusively.
 */
using Microsoft.Extensions.Logging;
using BrareVan.LibTelio.Common;
using BrareVan.Liberation.Configuration;
using BrareVan.LorbeRel.Connection.Telio.Management.Interfaces;
using BrareVan.LorbeRel.Connection.Telio.Meshnet.Interfaces;
using BrareVan.LorbeRel.LegacyConnection.Common.Meshnet.Enums;
using BrareVan.LorbeRel.NetworkConfiguration.Results;
using System;
using System.IO;

namespace BrareVan.LorbeRel.Connection.Telio.Meshnet;

public class MeshnetErrorHandler : IMeshnetErrorHandler
{
    private ITelioConnector _telioConnector;
    private readonly ILogger _logger;
    private readonly string _pathToTelio;
    private const string WintunDllName = "wintun.dll";
    private const string WireGuardDllName = "wireguard.dll";

    public event EventHandler<MeshnetError>? MeshnetErrorOccurred;

    public MeshnetErrorHandler(
        ITelioConnector telioConnector,
        ILoggerFactory loggerFactory)
    {
        _telioConnector = telioConnector;
        _logger = loggerFactory.CreateLogger<MeshnetErrorHandler>();
        // Resolved once at construction. The Loading branch searches this directory for the native
        // DLLs.
        _pathToTelio = SandboxAssembliesCache.EntryAssemblyDirectory();
    }

    public void HandleAndRaiseTelioErrorFromMeshnet(ErrorMessage errorMessage)
    {
        // Five codes share the network category, and any code not listed falls to the generic
        // Telio category.
        switch (errorMessage.ErrorCode)
        {
            case ErrorCode.DnsError:
                ReportError(errorMessage, "Magic dns", MeshnetErrorType.DnsError);
                break;
            case ErrorCode.WritingAddressToTable:
            case ErrorCode.DeviceIndexOutOfRange:
            case ErrorCode.DeviceNotExisting:
            case ErrorCode.AddingExitPeer:
            case ErrorCode.WritingIpAddress:
                ReportError(errorMessage, "Network exception", MeshnetErrorType.NetworkError);
                break;
            case ErrorCode.Loading:
                // Diagnostics are logged before the error is raised, so they appear ahead of the
                // event in the log.
                CheckIfFDirectoryExists(_pathToTelio);
                LogFileLocked(_pathToTelio, WintunDllName);
                LogFileLocked(_pathToTelio, WireGuardDllName);
                ReportError(errorMessage, "Libraries loading", MeshnetErrorType.LibraryLoadingError);
                break;
            case ErrorCode.Invoke:
                ReportError(errorMessage, "Telio invoke", MeshnetErrorType.TelioInvokeError);
                break;
            default:
                ReportError(errorMessage, "Telio exception", MeshnetErrorType.TelioError);
                break;
        }
    }

    /// <summary>
    /// The message holds the numeric code and the inner error holds the code name with Telio's
    /// message. For example, DnsError yields "Type: Magic dns" plus that code's integer value.
    /// </summary>
    private void ReportError(ErrorMessage errorMessage, string exceptionType, MeshnetErrorType errorType)
    {
        RaiseMeshnetError(errorType,
            $"Telio exception in meshnet. Type: {exceptionType}. Error Code: {(int)errorMessage.ErrorCode}",
            $"{errorMessage.ErrorCode}: {errorMessage.Message}",
            typeof(ITelio).Assembly.GetName().Version.ToString(),
            _telioConnector.LastTelioError());
    }

    private void RaiseMeshnetError(MeshnetErrorType errorType, string errorMessage, string innerError, string telioVersion, string lastTelioError)
    {
        // MeshnetError takes the version before the inner error, so the two are passed in a
        // different order than this method's parameters.
        MeshnetErrorOccurred?.Invoke(this, new MeshnetError(errorType, errorMessage, telioVersion, innerError, lastTelioError));
    }

    private void CheckIfFDirectoryExists(string path)
    {
        var files = Directory.GetFiles(path, "*.*", SearchOption.AllDirectories);
        var result = string.Join("\n", files);
        _logger.LogInformation("Files in {path} folder: \n{directories}", path, result);
    }

    /// <summary>
    /// Treats a failure to open the file for read with FileShare.None as locked.
    /// FileNotFoundException derives from IOException, so a missing DLL is also logged as locked.
    /// </summary>
    private void LogFileLocked(string path, string fileName)
    {
        var file = new FileInfo(Path.Combine(path, fileName));
        try
        {
            using (var dllStream = file.Open(FileMode.Open, FileAccess.Read, FileShare.None))
            {
            }
        }
        catch (IOException e)
        {
            _logger.LogInformation("{file} is locked: {error}", fileName, e.Message);
            return;
        }

        _logger.LogInformation("{file} is not locked", fileName);
    }
}
