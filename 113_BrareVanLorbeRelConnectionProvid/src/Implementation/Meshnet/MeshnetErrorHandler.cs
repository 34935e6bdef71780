/*
 * Turns Telio error codes raised during meshnet work into MeshnetError events.
 * HandleAndRaiseTelioErrorFromMeshnet picks an error type and a label from the code, and
 * ReportError builds the messages. RaiseMeshnetError then invokes MeshnetErrorOccurred. For path
 * errors, the handler first logs the contents of the entry assembly directory and whether the two
 * native libraries can be opened exclusively.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Extensions.Logging;
using BrareVan.Liberation.Configuration;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Connection.Telio.Management.Interfaces;
using BrareVan.LorbeRel.LegacyConnection.Common.Meshnet;
using BrareVan.LorbeRel.LegacyConnection.Common.Meshnet.Enums;
using BrareVan.LorbeRel.NetworkConfiguration.Results;

using BrareVan.LorbeRel.Connection.Telio.Meshnet;

namespace BrareVan.LorbeRel.Connection.Providers.ValsaLia.Implementation.Meshnet;

public class MeshnetErrorHandler : IMeshnetErrorHandler
{
    private ITelioConnector _telioConnector;

    private readonly ILogger _logger;
    private readonly string _pathToTelio;

    private const string WintunDllName = "wintun.dll";
    private const string WireGuardDllName = "wireguard.dll";

    public MeshnetErrorHandler(ITelioConnector telioConnector, ILoggerFactory loggerFactory)
    {
        _telioConnector = telioConnector;
        _logger = loggerFactory.CreateLogger<MeshnetErrorHandler>();
        // Entry assembly directory, listed and probed when a PathError arrives.
        _pathToTelio = SandboxAssembliesCache.EntryAssemblyDirectory();
    }

    public event EventHandler<MeshnetError> MeshnetErrorOccurred;

    /// <summary>
    /// Maps each code to one meshnet error type. TelioError, and any code not listed, falls through
    /// to ValsaliaLibraryError.
    /// </summary>
    public void HandleAndRaiseTelioErrorFromMeshnet(ErrorMessage errorMessage)
    {
        switch(errorMessage.ErrorCode)
        {
            case BrareVan.LorbeRel.NetworkConfiguration.Results.ErrorCode.IOError:
                ReportError(errorMessage, "Magic dns", MeshnetErrorType.DnsError);
                break;
            case BrareVan.LorbeRel.NetworkConfiguration.Results.ErrorCode.NetworkAdapterError:
            case BrareVan.LorbeRel.NetworkConfiguration.Results.ErrorCode.TelioAdapterNotFound:
            case BrareVan.LorbeRel.NetworkConfiguration.Results.ErrorCode.TelioAdapterIpAlreadyExists:
            case BrareVan.LorbeRel.NetworkConfiguration.Results.ErrorCode.TelioBadMarkOrInterface:
            case BrareVan.LorbeRel.NetworkConfiguration.Results.ErrorCode.TelioAdapterCreationError:
                ReportError(errorMessage, "Network exception", MeshnetErrorType.NetworkConfigurationError);
                break;
            case BrareVan.LorbeRel.NetworkConfiguration.Results.ErrorCode.PathError:
                // Diagnostics run before the report, so the log holds the file listing and the
                // lock checks ahead of the raised event.
                CheckIfFDirectoryExists(_pathToTelio);
                LogFileLocked(_pathToTelio, WintunDllName);
                LogFileLocked(_pathToTelio, WireGuardDllName);
                ReportError(errorMessage, "Libraries loading", MeshnetErrorType.LibraryLoadingError);
                break;
            case BrareVan.LorbeRel.NetworkConfiguration.Results.ErrorCode.TelioInvokeFailed:
                ReportError(errorMessage, "Telio invoke", MeshnetErrorType.TelioInvokeError);
                break;
            case BrareVan.LorbeRel.NetworkConfiguration.Results.ErrorCode.TelioError:
            default:
                ReportError(errorMessage, "Telio exception", MeshnetErrorType.ValsaliaLibraryError);
                break;
        }
    }

    private void ReportError(ErrorMessage errorMessage, string exceptionType, MeshnetErrorType errorType)
    {
        // The summary carries the code as an integer, and the detail carries its name and message.
        // Both are sent with the Telio assembly version and the connector's last Telio error.
        RaiseMeshnetError(errorType,
            $"Telio exception in meshnet. Type: {exceptionType}. Error Code: {(int)errorMessage.ErrorCode}",
            $"{errorMessage.ErrorCode}: {errorMessage.Message}",
            typeof(LibTelio.Common.ITelio).Assembly.GetName().Version.ToString(),
            _telioConnector.LastTelioError());
    }

    private void RaiseMeshnetError(MeshnetErrorType errorType, string errorMessage, string innerError, string telioVersion, string lastTelioError)
    {
        MeshnetErrorOccurred?.Invoke(this, new MeshnetError(errorType, errorMessage, telioVersion, innerError, lastTelioError));
    }

    private void CheckIfFDirectoryExists(string path)
    {
        // The listing is recursive, so every file in every subfolder ends up in a single log
        // entry.
        var files = Directory.GetFiles(path, "*.*", SearchOption.AllDirectories);
        var directories = string.Join("\n", files);
        _logger.LogInformation("Files in {path} folder: \n{directories}", path, directories);
    }

    private void LogFileLocked(string path, string fileName)
    {
        var file = new FileInfo(Path.Combine(path, fileName));

        try
        {
            // Opening with FileShare.None fails while another handle is open. A missing file
            // raises FileNotFoundException, which is an IOException, so it is also logged as
            // locked, with its message.
            using (file.Open(FileMode.Open, FileAccess.Read, FileShare.None))
            {}
        }
        catch(IOException e)
        {
            _logger.LogInformation("{file} is locked: {error}", fileName, e.Message);
            return;
        }

        _logger.LogInformation("{file} is not locked", fileName);
    }
}
