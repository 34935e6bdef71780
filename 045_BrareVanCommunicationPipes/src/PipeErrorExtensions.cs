/*
 * Writes a PipeError to a logger at a level chosen by the kind of its last exception, then returns
 * the same error so the call can sit inside a chain.
 */
using Microsoft.Extensions.Logging;
using BrareVan.Communication.Pipes.Common;

namespace BrareVan.Communication.Pipes;

internal static class PipeErrorExtensions
{
    internal static PipeError Log(this PipeError err, ILogger logger)
    {
        // Checks run in order and the first match wins: a refused connection logs a warning with
        // its connect trail, a server failure logs an error, and a read-write failure logs only at
        // debug. Any other exception logs a warning only when foreign process info exists;
        // otherwise nothing is logged.
        if (err.LastException is PipeConnectRefusedException conRef)
        {
            logger.LogWarning("pipe '{PipeName}', type '{QueryType}', failed to connect: {ConnectTrail}", conRef.Name.BaseName, err.TypeInfo.TypeName, conRef.Errors.ToConnectErrorTrailString());
        }
        else if (err.LastException is PipeServerException serEx)
        {
            logger.LogError(serEx, "pipe '{PipeName}', type '{TypeName}' failed on the server side", err.PipeName?.BaseName, err.TypeInfo.TypeName);
        }
        else if (err.LastException is PipeOperationException oEx)
        {
            logger.LogDebug(oEx, "pipe '{PipeName}', type '{TypeName}' failed read-write on {ForeignInfo} due to '{ExceptionType}' (cancelled: {OperationCancelled} broken: {PipeBroken})",
                err.PipeName?.BaseName, err.TypeInfo.TypeName, oEx.ForeignInfo, oEx.GetType().GetReadableName(), oEx.IsCancelled, oEx.IsPipeBroken);
        }
        else if (err.ForeignInfo.Length > 0)
        {
            // other legit exception kinds - usually for clients
            logger.LogWarning("Pipe '{PipeName}' type '{TypeName}', operation failed while connected to {ForeignInfo}. {ExceptionType}: {ErrorMessage}",
                err.PipeName?.BaseName, err.TypeInfo.TypeName, err.ForeignInfo, err.LastException?.GetType().GetReadableName(), err.LastException?.Message);
        }
        return err;
    }
}
