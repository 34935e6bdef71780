using System.Runtime.ExceptionServices;

namespace BrareVan.LorbeRel.Connection.Contracts.Exceptions;

/// <summary>
/// Helper methods for <see cref="ConnectionException"/>
/// </summary>
public static class ConnectionExceptionExtensions
{
    /// <summary>
    /// Sets the current stacktrace for the exception and returns it.
    /// </summary>
    /// <typeparam name="TException">Exception to use.</typeparam>
    /// <returns>Exception with the new stacktrace attached.</returns>
    public static TException WithCurrentStackTrace<TException>(this TException exception)
        where TException : ConnectionException
        => (TException)ExceptionDispatchInfo.SetCurrentStackTrace(exception);
}
