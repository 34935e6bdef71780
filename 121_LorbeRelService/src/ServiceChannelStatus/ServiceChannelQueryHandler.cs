/*
 * Answers three service-channel queries: whether the service is ready, whether it needs a restart,
 * and its cached logs. The handlers are registered on IQuery in the constructor and unregistered
 * in Dispose. ServiceChannelStatusManagerGrpc is an obsolete gRPC-facing wrapper that forwards its
 * three calls to the same handler methods.
 */
using BrareVan.Communication.Pipes;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.Infrastructure.Logging.InProcess.MemoryLogs;
using LorbeRel.Core.Interfaces.ServiceChannelStatus;
using LorbeRel.Service.RestartOnDemand;
using System;
using System.Threading.Tasks;

namespace LorbeRel.Service.ServiceChannelStatus
{
    public sealed class ServiceChannelQueryHandler : IDisposable
    {
        private readonly IQuery _query;
        private readonly IServiceRestartOnDemand _serviceRestartOnDemand;

        public ServiceChannelQueryHandler(
            IQuery query,
            IServiceRestartOnDemand serviceRestartOnDemand)
        {
            _query = query;
            _serviceRestartOnDemand = serviceRestartOnDemand;
            // Registration happens in the constructor, so the queries are answerable as soon as
            // the object exists; the TryRegister results are not checked.
            _query.TryRegister<ServiceChannelQuery.IsReady, bool>(IsServiceReady);
            _query.TryRegister<ServiceChannelQuery.IsRestartNeeded, bool>(IsRestartNeeded);
            _query.TryRegister<ServiceChannelQuery.GetServiceLogs, string>(GetServiceLogs);
        }

        /// <summary>
        /// Always true: being able to answer the query is taken as the service being ready.
        /// </summary>
        public Task<bool> IsServiceReady(ServiceChannelQuery.IsReady _) => Task.FromResult(true);

        /// <summary>
        /// Forwards the restart decision to the restart-on-demand component each time it is asked.
        /// </summary>
        public Task<bool> IsRestartNeeded(ServiceChannelQuery.IsRestartNeeded _) => Task.FromResult(_serviceRestartOnDemand.ShouldRestart());

        /// <summary>
        /// Joins every cached in-memory log entry with no separator. An empty cache yields an empty
        /// string.
        /// </summary>
        public Task<string> GetServiceLogs(ServiceChannelQuery.GetServiceLogs _) => Task.FromResult(string.Concat(MemoryLogCache.GetAll()));

        /// <summary>
        /// Each Unregister uses the same request/response type pair as its registration.
        /// </summary>
        public void Dispose()
        {
            _query.Unregister<ServiceChannelQuery.IsReady, bool>();
            _query.Unregister<ServiceChannelQuery.IsRestartNeeded, bool>();
            _query.Unregister<ServiceChannelQuery.GetServiceLogs, string>();
        }
    }

    [Obsolete("7.44 and earlier." +
        " Replaced with ServiceChannelQueryHandler")]
    public class ServiceChannelStatusManagerGrpc : IServiceChannelStatusGrpc, IServe<IServiceChannelStatusGrpc>
    {
        private ServiceChannelQueryHandler _queryHandler;

        public ServiceChannelStatusManagerGrpc(ServiceChannelQueryHandler queryHandler)
        {
            _queryHandler = queryHandler;
        }

        public Task<bool> IsServiceReady()
        {
            // Passing default is fine because the handler methods never read their request
            // argument.
            return _queryHandler.IsServiceReady(default);
        }

        public Task<bool> IsRestartNeeded()
        {
            return _queryHandler.IsRestartNeeded(default);
        }

        public Task<string> GetServiceLogs()
        {
            return _queryHandler.GetServiceLogs(default);
        }
    }
}
