/*
 * Turns a PipeOperationErrorInfo into log entries and exceptions. Log picks a level from the kind
 * of failure and returns the same object, so the logging Unwrap overload can log first and then
 * throw whatever ToException builds. Both Unwrap overloads pass this conversion to Result.Unwrap
 * as its error handler.
 */
namespace BrareVan.Communication.Pipes.Client
{
    using Microsoft.Extensions.Logging;
    using BrareVan.Communication.Pipes.Common;

    public static class PipeOperationErrorInfoExtensions
    {
        /// <summary>
        /// A recorded exception takes priority and gets the foreign process info attached. Only
        /// when no exception was set are the accumulated connect errors wrapped into a
        /// PipeConnectRefusedException.
        /// </summary>
        public static PipeException ToException(this PipeOperationErrorInfo err)
        {
            if (err.LastException != null)
            {
                return err.LastException.WithForeignInfo(err.ForeignInfo);
            }

            return new PipeConnectRefusedException(err.PipeName, err.ConnectErrors);
        }

        /// <summary>
        /// The checks run in order, and the first match sets the level. No exception means a
        /// connect failure, logged as a warning with the attempt trail. A server-side failure is an
        /// error and a read-write failure is debug. Any other exception is logged as a warning only
        /// when foreign info is known; otherwise nothing is logged.
        /// </summary>
        internal static PipeOperationErrorInfo Log(this PipeOperationErrorInfo err, ILogger logger)
        {
            if (err.LastException == null)
            {
                logger.LogWarning(
                    "pipe '{PipeName}', type '{QueryType}', failed to connect: {ConnectTrail}",
                    err.PipeName.BaseName,
                    err.TypeInfo.TypeName,
                    err.ConnectErrors.ToConnectErrorTrailString());
                return err;
            }

            if (err.LastException is PipeServerException se)
            {
                logger.LogError(
                    se,
                    "pipe '{PipeName}', type '{TypeName}' failed on the server side",
                    err.PipeName.BaseName,
                    err.TypeInfo.TypeName);
                return err;
            }

            if (err.LastException is PipeOperationException oe)
            {
                logger.LogDebug(
                    oe,
                    "pipe '{PipeName}', type '{TypeName}' failed read-write on {ForeignInfo} due to '{ExceptionType}' (cancelled: {OperationCancelled} broken: {PipeBroken})",
                    err.PipeName.BaseName,
                    err.TypeInfo.TypeName,
                    err.ForeignInfo,
                    oe.GetType().GetReadableName(),
                    oe.IsCancelled,
                    oe.IsPipeBroken);

                return err;
            }

            if (err.ForeignInfo != null)
            {
                logger.LogWarning(
                    "Pipe '{PipeName}' type '{TypeName}', operation failed while connected to {ForeignInfo}. {ExceptionType}: {ErrorMessage}",
                    err.PipeName.BaseName,
                    err.TypeInfo.TypeName,
                    err.ForeignInfo,
                    err.LastException.GetType().GetReadableName(),
                    err.LastException.Message);
            }

            return err;
        }

        public static T Unwrap<T>(this Result<T, PipeOperationErrorInfo> result)
        {
            return result.Unwrap(err => ToException(err));
        }

        /// <summary>
        /// Logging sits inside the error lambda, so it runs only when Unwrap invokes that handler.
        /// </summary>
        public static T Unwrap<T>(this Result<T, PipeOperationErrorInfo> result, ILogger logger)
        {
            return result.Unwrap(err => ToException(Log(err, logger)));
        }
    }
}
