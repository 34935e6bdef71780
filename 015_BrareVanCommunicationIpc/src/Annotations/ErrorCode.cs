using System.ComponentModel;

namespace BrareVan.Communication.Ipc.Annotations;

/// <summary>
/// Result codes of the IPC layer. They travel as plain integers (EmptyResponse.ErrorCode, RoutableIpcResponse.Code),
/// so both ends cast them straight back and the numbers must not change.
/// </summary>
public enum ErrorCode
{
    [Description("Success")] Ok = 0,
    Success = Ok,
    [Description("Error")] Error = 1,
    [Description("Failed")] Failed = 2,
    [Description("Invalid")] Invalid = 3,
    [Description("Invalid argument")] InvalidArgument = 4,
    [Description("Not supported")] NotSupported = 5,
    [Description("Not configured")] NotConfigured = 6,
    [Description("Incorrect operation")] IncorrectOperation = 7,
    [Description("Cancelled")] Cancelled = 8,
    [Description("IPC timeout")] IpcTimeout = 9,
    [Description("Communication error")] CommunicationError = 10,
    [Description("Error packing message")] ErrorPackingMessage = 11,
    [Description("Missing callback")] MissingCallback = 12,
    [Description("Authentication failed")] AuthenticationFailed = 20,
    [Description("Session not found")] SessionNotFound = 21,
    [Description("Invalid session")] InvalidSession = 22,
    [Description("No active session")] NoActiveSession = 23,
    [Description("Error obtaining session request")] SessionErrorObtainingRequest = 24,
    [Description("Server error")] ServerError = 30,
    [Description("Server not available")] ServerNotAvailable = 31,
    [Description("Service not available")] ServiceNotAvailable = 32,
    [Description("Service unavailable")] ServiceUnavailable = 33,
    [Description("Invalid server response")] InvalidServerResponse = 34,
    [Description("Repository unavailable")] RepositoryUnavailable = 35,
    [Description("Product not found")] ProductNotFound = 40,
    [Description("Product not registered")] ProductNotRegistered = 41,
    [Description("Client error")] ClientError = 50,
    [Description("Client exception")] ClientException = 51,
    [Description("Access denied")] AccessDeniedException = 52,
    [Description("Unknown exception")] UnknownException = 53,
    [Description("Unknown error")] UnknownError = 54,
}
