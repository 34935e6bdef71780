/*
 * Turns VPN manager failures into log reports and an ErrorOccurred event. An ErrorCode is first
 * mapped to a VpnErrorType and then follows the same path as a direct VpnErrorType. For a DLL-load
 * failure, the handler first logs every file under the directory captured at construction and
 * whether two native libraries can be opened exclusively. It then logs the error and raises the
 * event with a VpnManagerError built from the type and the message.
 */
using System.IO;
using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.Liberation.Configuration;
using BrareVan.LorbeRel.Connection.Common.Error;
using BrareVan.LorbeRel.Connection.Common.Mappers;
using BrareVan.LorbeRel.NetworkConfiguration.Results;
using BrareVan.LorbeRel.Connection.Common.VPN;

namespace BrareVan.LorbeRel.Connection.Common.Handlers;

public class VpnManagerErrorHandler : IVpnManagerErrorHandler
{
    /// <summary>
    /// Native libraries checked for locks only on the TelioDllLoad path, resolved against
    /// _directoryPath.
    /// </summary>
    private const string WintunDllName = "wintun.dll";
    private const string WireGuardDllName = "wireguard.dll";
    private readonly string _directoryPath;
    private readonly ILogger _logger;

    public event EventHandler<VpnManagerErrorEventArgs>? ErrorOccurred;

    public VpnManagerErrorHandler(ILoggerFactory loggerFactory)
    {
        // Captured once here, and every later diagnostic call reuses this path.
        _directoryPath = SandboxAssembliesCache.EntryAssemblyDirectory();
        _logger = loggerFactory.CreateLogger<VpnManagerErrorHandler>();
    }

    public void HandleAndRaiseError(ErrorCode errorCode, VpnConnection connection, InnerErrorInfo errorInfo)
    {
        var vpnErrorType = ErrorCodeToVpnErrorTypeMapper.ToVpnErrorType(errorCode);
        HandleAndRaiseError(vpnErrorType, connection, errorInfo);
    }

    public void HandleAndRaiseError(VpnErrorType error, VpnConnection connection, InnerErrorInfo errorInfo)
    {
        var exceptionType = error.AsVpnErrorTypeString();

        // Diagnostics run before the report so they appear earlier in the log. If the directory is
        // missing, the exception from LogFilesInDirectory leaves this method before ReportError
        // runs, so no event is raised.
        if (error == VpnErrorType.TelioDllLoad)
        {
            LogFilesInDirectory(_directoryPath);
            LogFileLocked(_directoryPath, WintunDllName);
            LogFileLocked(_directoryPath, WireGuardDllName);
        }

        ReportError(connection, exceptionType, error, errorInfo);
    }

    private void ReportError(VpnConnection connection, string exceptionType,
            VpnErrorType vpnErrorType, InnerErrorInfo errorInfo)
    {
        _logger.LogErrorForReport("Vpn manager exception. Type: {exceptionType}. {errorCode}: {message}",
            exceptionType, vpnErrorType, errorInfo.ErrorMessage);

        // The summary embeds the numeric enum value, so TelioDllLoad gives "Error Code: 12".
        // Reordering VpnErrorType therefore changes the reported codes.
        RaiseError(new VpnManagerError(
                        vpnErrorType,
                        $"Telio exception. Type: {exceptionType}. Error Code: {(int)vpnErrorType}",
                        $"{vpnErrorType}: {errorInfo.ErrorMessage}"),
                    connection,
                    errorInfo.ManagerVersion,
                    errorInfo.InnerError);
    }

    private void RaiseError(VpnManagerError vpnManagerError, VpnConnection connection, string managerVersion, string innerError)
    {
        // With no subscribers, the error ends up only in the log.
        ErrorOccurred?.Invoke(this, new VpnManagerErrorEventArgs(vpnManagerError, connection, managerVersion, innerError));
    }

    /// <summary>
    /// Lists every file under the path, recursively; it throws if the
    /// directory is missing, and that exception is not caught here.
    /// </summary>
    private void LogFilesInDirectory(string path)
    {
        // One file path per line in the log.
        var files = Directory.GetFiles(path, "*.*", SearchOption.AllDirectories);
        var filesString = string.Join("\n", files);
        _logger.LogInformationForReport("Files in {path} folder: \n{directories}", path, filesString);
    }

    private void LogFileLocked(string path, string fileName)
    {
        var file = new FileInfo(Path.Combine(path, fileName));

        try
        {
            // FileShare.None demands exclusive access, so the open throws IOException while
            // another handle holds the file. A missing file throws FileNotFoundException, which is
            // also an IOException, so it is logged as locked too.
            using var match = file.Open(FileMode.Open, FileAccess.Read, FileShare.None);
        }
        catch (IOException e)
        {
            _logger.LogInformationForReport("{file} is locked: {error}", fileName, e.Message);
            return;
        }

        _logger.LogInformationForReport("{file} is not locked", fileName);
    }
}
