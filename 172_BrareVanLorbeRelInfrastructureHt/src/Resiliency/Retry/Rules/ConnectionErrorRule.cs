/*
 * Allows a retry only when a connection error carries a SocketException whose code is NetworkDown;
 * any other socket code fails this rule.
 */
namespace BrareVan.LorbeRel.Infrastructure.Http.Resiliency.Retry.Rules;

using Models.Result;
using System.Net.Sockets;

internal class ConnectionErrorRule : IRetryRule
{
    public bool CanRetry(RetryContext context) =>
        context.Request.State is
            { ErrorType: ErrorType.ConnectionError, Exception: SocketException socketException }
            && socketException.SocketErrorCode == SocketError.NetworkDown;
}
