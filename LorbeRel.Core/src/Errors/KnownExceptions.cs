using System.Net.Http;
using System.Net.Sockets;

namespace LorbeRel.Core.Errors;

/// <summary>
/// Exceptions that reporting may be told to ignore (remote config lists them by name).
/// </summary>
public enum KnownExceptions
{
    None,
    OperationCanceled,
    Timeout,
    HttpRequest,
    Socket,
    Api
}

public static class KnownExceptionsDefaults
{
    public static readonly KnownExceptions[] DefaultIgnoredKnownExceptions = [KnownExceptions.OperationCanceled];

    public static readonly string[] DefaultIgnoredExceptionTypes = [typeof(OperationCanceledException).FullName!, typeof(TaskCanceledException).FullName!];
}

public static class CommonExceptionsHelper
{
    /// <summary>
    /// True when the exception, or one it wraps, comes from talking to the API over the network.
    /// </summary>
    public static bool IsApiCommunicationException(Exception? exception)
    {
        for (var ex = exception; ex != null; ex = ex.InnerException)
        {
            if (ex is HttpRequestException or SocketException or TimeoutException or TaskCanceledException or LorbeRelApiException)
            {
                return true;
            }
        }

        return false;
    }
}
