namespace BrareVan.LorbeRel.Connection.Contracts.Services;

/// <summary>
/// Kind of error found in an OpenVPN log line.
/// </summary>
public enum ErrorType
{
    None,
    Warning,
    UnknownError,
    AdapterIsBeingUsed,
    NoTapAdapter,
    SocketBufferSizeError,
    NetworkingStateChanged,
    TapRequiresUpdateError,
}

/// <summary>
/// Parses OpenVPN log lines into errors.
/// </summary>
public interface IOpenVpnLogParser
{
    Task<ErrorType> Parse(string? message, CancellationToken cancellationToken);

    Task<(ErrorType lastErrorType, int? errorCode)> HasError(string? message, CancellationToken cancellationToken);
}
