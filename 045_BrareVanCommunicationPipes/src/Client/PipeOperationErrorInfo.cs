/*
 * Collects the diagnostic trail of one client pipe operation: each failed connect attempt, the
 * last exception, and information on the process at the other end. The internal setters return the
 * same instance so callers can chain them, and PipeOperationErrorInfoExtensions reads it back to
 * log it or turn it into a PipeException.
 */
namespace BrareVan.Communication.Pipes.Client
{
    using System.Collections.Generic;
    using BrareVan.Communication.Pipes.Common;
    using BrareVan.Communication.Pipes.Info;

    /// <summary>
    /// Represents a class containing error information for client-server pipe operations.
    /// </summary>
    public sealed class PipeOperationErrorInfo
    {
        /// <summary>
        /// Filled in attempt order by AddConnectError and never handed out directly.
        /// </summary>
        private readonly List<ConnectErrorInfo> _connectErrors;
        private readonly PipePublicName _pipeName;
        private readonly TypeInformation _type;
        /// <summary>
        /// Null until SetLastException is called; whether it is set decides which exception
        /// ToException produces.
        /// </summary>
        private PipeException? _lastException;
        private ProcessLogInfo? _foreignInfo;

        public PipeOperationErrorInfo(PipePublicName pipeName, TypeInformation type)
        {
            _connectErrors = new List<ConnectErrorInfo>();
            _pipeName = pipeName;
            _type = type;
        }

        public PipePublicName PipeName => _pipeName;

        public TypeInformation TypeInfo => _type;

        public ProcessLogInfo? ForeignInfo => _foreignInfo;

        /// <summary>
        /// Each read returns a new array copy, so callers get a snapshot that later AddConnectError
        /// calls do not change and that cannot be used to alter the internal list.
        /// </summary>
        public ConnectErrorInfo[] ConnectErrors
        {
            get
            {
                var list = _connectErrors;
                int index = 0;
                var result = new ConnectErrorInfo[list.Count];
                foreach (var entry in list)
                {
                    result[index] = entry;
                    ++index;
                }

                return result;
            }
        }

        public PipeException? LastException => _lastException;

        internal PipeOperationErrorInfo AddConnectError(ConnectErrorInfo err)
        {
            _connectErrors.Add(err);
            return this;
        }

        internal PipeOperationErrorInfo SetForeignInfo(ProcessLogInfo foreignInfo)
        {
            _foreignInfo = foreignInfo;
            return this;
        }

        internal PipeOperationErrorInfo SetLastException(PipeException err)
        {
            _lastException = err;
            return this;
        }
    }
}
