/*
 * Keeps an in-memory record of connection flows and the connection attempts inside each, and
 * serves that record over a message bus. The constructor wires query handlers, event and command
 * subscriptions and a VPN status callback, and Dispose removes them again. CreateNewContext either
 * starts a new flow or appends an attempt to an existing one, taking both ids from the current
 * session. Later events and commands find an attempt by its id across all flows and fill in its
 * timing steps, retry sequence, recommendation correlation id and established flag. Queries turn
 * the stored state into response contracts through ContractMapper.
 */
using LorbeRel.Service.Contracts.Session;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.LorbeRel.LegacyConnection.Common.VPN;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Interfaces;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Models;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Notifications;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Requests;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Responses;
using BrareVan.LorbeRel.LegacyConnection.Exceptions;
using BrareVan.LorbeRel.LegacyConnection.Models;
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Service.Contracts.Interfaces.Session;

namespace BrareVan.LorbeRel.LegacyConnection.Services;

internal class ConnectionContextManager : IDisposable
{
    /// <summary>
    /// Flows in the order they were created. Nothing here dequeues, so every lookup scans all flows
    /// recorded so far. Enumerating a ConcurrentQueue works on a snapshot, so bus handlers and the
    /// VPN callback can read while a new flow is enqueued.
    /// </summary>
    private readonly ConcurrentQueue<ConnectionFlowContext> _contexts = new();
    private readonly ISessionManager _sessionManager;
    private readonly IEventTarget _events;
    private readonly IQueryTarget _queries;
    private readonly IQuery _query;
    private readonly ICommandTarget _commandTarget;
    private readonly ICrashReportingClient _crashReporting;
    private readonly IVpnConnectionManager _vpnConnectionManager;
    private readonly ILogger _logger;

    public ConnectionContextManager(ISessionManager sessionManager,
        IEventTarget events,
        IQueryTarget queries,
        IQuery query,
        ICommandTarget commandTarget,
        ICrashReportingClient crashReporting,
        IVpnConnectionManager vpnConnectionManager,
        ILoggerFactory loggerFactory)
    {
        _sessionManager = sessionManager;
        _events = events;
        _queries = queries;
        _query = query;
        _commandTarget = commandTarget;
        _crashReporting = crashReporting;
        _vpnConnectionManager = vpnConnectionManager;
        _logger = loggerFactory.CreateLogger<ConnectionContextManager>();
        // Handlers that take a CancellationToken are added through _queries; those without one are
        // registered through _query.
        _queries.Add<NewConnectionContextRequest, ConnectionContextIdResponse>(CreateNewContext);
        _query.TryRegister<ConnectionContextRequest, ConnectionContextResponse>(GetConnectionContext);
        _queries.Add<ConnectionFlowContextDumpRequest, ConnectionFlowContextResponse[]>(GetAllConnectionContexts);
        _queries.Add<ConnectionFlowContextRequest, ConnectionFlowContextResponse>(GetConnectionFlowContext);
        _query.TryRegister<InitialProtocolRequest, InitialProtocolResponse>(GetInitialProtocol);
        _events.Subscribe<ConnectionFlowProgressed>(HandleTimeToConnectStep);
        _events.Subscribe<RetryConnectionSequenceChanged>(HandleRetrySequence);
        _commandTarget.Add<SetConnectionRecommendationCorrelationId>(SetRecommendationCorrelationId);
        _vpnConnectionManager.StatusChanged += CallbackStatusChanged;
    }

    /// <summary>
    /// An empty ConnectionFlowId starts a new flow whose id is the session's ConnectionFlowId. Any
    /// other id attaches a new attempt to the stored flow with that id. The attempt's id is always
    /// session.ConnectionId, and the response echoes the session ids rather than the request's.
    /// </summary>
    internal Task<ConnectionContextIdResponse> CreateNewContext(NewConnectionContextRequest request, CancellationToken ct)
    {
        var isAnyConnectionEstablished = false;
        var session = _sessionManager.GetFullSession();
        ConnectionFlowContext? connectionFlow;
        if (request.ConnectionFlowId == Guid.Empty)
        {
            // check if the previous connection was successful
            if (_contexts.LastOrDefault()?.Connections.Any(context => context.IsConnectionEstablished) == true)
            {
                // LastOrDefault runs before the new flow is enqueued, so it sees the previous
                // flow. An empty queue yields null, the comparison is false, and the flag stays
                // false.
                isAnyConnectionEstablished = true;
            }

            connectionFlow = new ConnectionFlowContext
            {
                Id = session.ConnectionFlowId,
                FromNoNet = request.FromNoNet,
                FromBrokenTunnel = request.FromBrokenTunnel,
                IsNetworkReset = request.IsNetworkReset
            };
            // The flow is enqueued before its first attempt is added. Once the attempt is added,
            // FindConnectionContext can reach it.
            _contexts.Enqueue(connectionFlow);
            _logger.LogDebug("Initiating new connection flow {FlowId}", connectionFlow.Id);
        }
        else
        {
            // For a continuing flow isAnyConnectionEstablished stays false, so
            // IsFirstConnectionAfterSuccess can only be true on the first attempt of a new flow.
            connectionFlow = _contexts.FirstOrDefault(context => context.Id == request.ConnectionFlowId);
        }

        if (connectionFlow is null)
        {
            _logger.LogDebug("Connection flow is null, returning default response");
            // Reached only when a non-empty flow id matches no stored flow. No attempt is
            // recorded, and the caller gets the default response.
            return Task.FromResult<ConnectionContextIdResponse>(default);
        }

        var connectionContext = new ConnectionContext()
        {
            Id = session.ConnectionId,
            Protocol = request.Protocol,
            RetryCycle = request.RetryCycle,
            IsFirstConnectionAfterSuccess = isAnyConnectionEstablished
        };
        // Attempts keep their creation order; GetInitialProtocol reads the first one as the flow's
        // starting protocol.
        connectionFlow.Connections.Enqueue(connectionContext);

        return Task.FromResult(new ConnectionContextIdResponse
        {
            ConnectionFlowId = session.ConnectionFlowId,
            ConnectionId = session.ConnectionId
        });
    }

    /// <summary>
    /// Stores the server recommendation id on the matching attempt. An unknown connection id is
    /// logged and otherwise ignored.
    /// </summary>
    private Task SetRecommendationCorrelationId(SetConnectionRecommendationCorrelationId message, CancellationToken ct)
    {
        ConnectionContext? context = FindConnectionContext(message.ConnectionId);
        if (context is null)
        {
            _logger.LogWarning("No context found for connection {ConnectionId}", message.ConnectionId);
            return Task.CompletedTask;
        }

        context.RecommendationCorrelationId = message.ServerRecommendationId;

        return Task.CompletedTask;
    }

    /// <summary>
    /// Replaces the attempt's protocol retry sequence. As with the other handlers, an unknown id
    /// only produces a warning.
    /// </summary>
    private Task HandleRetrySequence(RetryConnectionSequenceChanged message, CancellationToken ct)
    {
        ConnectionContext? context = FindConnectionContext(message.ConnectionId);
        if (context is null)
        {
            _logger.LogWarning("No context found for connection {ConnectionId}", message.ConnectionId);
            return Task.CompletedTask;
        }

        context.RetrySequence = message.ConnectionProtocolSequence;

        return Task.CompletedTask;
    }

    private Task<ConnectionFlowContextResponse[]> GetAllConnectionContexts(ConnectionFlowContextDumpRequest c, CancellationToken ct)
    {
        // Maps every stored flow, in creation order, into one array.
        return Task.FromResult(_contexts.Select(ContractMapper.Map).ToArray());
    }

    private Task<ConnectionContextResponse> GetConnectionContext(ConnectionContextRequest request)
    {
        // A missing attempt is answered with a placeholder whose Id is Guid.Empty, so callers
        // detect absence by the empty id rather than by null.
        var context = FindConnectionContext(request.ConnectionId) ?? new ConnectionContext { Id = Guid.Empty };
        return Task.FromResult(ContractMapper.Map(context))!;
    }

    private Task<ConnectionFlowContextResponse> GetConnectionFlowContext(ConnectionFlowContextRequest request, CancellationToken ct)
    {
        // Same placeholder rule as for attempts: an unknown flow id maps to a flow with Id
        // Guid.Empty and no attempts.
        var context = _contexts.FirstOrDefault(x => x.Id == request.ConnectionFlowId) ?? new ConnectionFlowContext { Id = Guid.Empty };
        _logger.LogDebug("Requesting the connection flow with id {RequestId}. The response flow id {ResponseId}", request.ConnectionFlowId, context.Id);
        return Task.FromResult(ContractMapper.Map(context))!;
    }

    private Task<InitialProtocolResponse> GetInitialProtocol(InitialProtocolRequest request)
    {
        // The initial protocol is the protocol of the flow's first attempt. If the flow is absent
        // or has no attempts, an empty response is returned.
        var flow = _contexts.FirstOrDefault(x => x.Id == request.ConnectionFlowId);
        var context = flow?.Connections.FirstOrDefault();
        return Task.FromResult(context != null
            ? new InitialProtocolResponse { Protocol = context.Protocol }
            : new InitialProtocolResponse());
    }

    /// <summary>
    /// Records one time-to-connect step per attempt, as a start/end pair keyed by the step.
    /// </summary>
    private Task HandleTimeToConnectStep(ConnectionFlowProgressed message, CancellationToken ct)
    {
        ConnectionContext? context = FindConnectionContext(message.ConnectionId);
        if (context is null)
        {
            _logger.LogWarning("No context found for connection {ConnectionId}", message.ConnectionId);
            return Task.CompletedTask;
        }

        // A repeated step is dropped, and the first recorded timing is kept.
        if (context.TimeToConnectSteps.ContainsKey(message.Step))
        {
            _logger.LogWarning("Connection {ConnectionId} TTC step {Step} already exists", message.ConnectionId, message.Step);
            return Task.CompletedTask;
        }

        // The step start is chosen in priority order: the latest recorded step end (or the
        // attempt's creation time), then the end of the named start step, otherwise the timestamp
        // carried by the message. The message's start timestamp and the end are both converted to
        // UTC.
        var stepStart = message switch
        {
            { UsePreviousStepOrInitTime: true } => GetLatestConnectionStepEnd(context), // previous step end in most cases == current step start
            { StartStep: not null } => GetRelativeConnectionStepEnd(context, message.StartStep.Value),
            _ => message.StartTimestamp.ToUniversalTime()
        };

        // Example: an attempt created at time T records a step ending at T+400 ms. A later step
        // with UsePreviousStepOrInitTime that ends at T+1000 ms then starts at T+400 ms and is
        // logged as 600 ms.
        var stepEnd = message.EndTimestamp.ToUniversalTime();

        // The ContainsKey check and this add are separate steps, so another handler can insert the
        // same step in between. In that case the existing timing stays and only a warning is
        // logged.
        if (!context.TimeToConnectSteps.TryAdd(message.Step, new TimeToConnectStepTiming(stepStart, stepEnd)))
        {
            _logger.LogWarning("Potential race condition: Connection {ConnectionId} TTC step {Step} TryAdd failed", message.ConnectionId, message.Step);
        }

        _logger.LogInformation("Connection {ConnectionId} TTC step {Step} occurred: {DurationMs} ms", message.ConnectionId, message.Step, (stepEnd - stepStart).TotalMilliseconds);

        return Task.CompletedTask;
    }

    /// <summary>
    /// Returns the end of the named earlier step. If that step has not been recorded, it sends a
    /// ConnectionStepException listing the recorded steps to crash reporting and falls back to the
    /// latest step end. SetCurrentStackTrace gives the exception a stack trace without throwing it.
    /// </summary>
    private DateTime GetRelativeConnectionStepEnd(ConnectionContext context,
        Contracts.Enums.ConnectionStep startStep)
    {
        if (context.TimeToConnectSteps.TryGetValue(startStep, out var timing))
        {
            return timing.End;
        }

        _crashReporting.SendException(ExceptionDispatchInfo.SetCurrentStackTrace(new ConnectionStepException(
                                                                                      $"Connection step {startStep} not found")),
                                      new Dictionary<string, object>
                                      {
                                          {
                                              "Existing steps",
                                              string.Join(", ",
                                                          context.TimeToConnectSteps.Keys.Select(x => x.ToString()))
                                          }
                                      },
                                      true,
                                      true);

        return GetLatestConnectionStepEnd(context);
    }

    /// <summary>
    /// Gives the latest End among the recorded steps, or the attempt's CreatedAt when none are
    /// recorded yet.
    /// </summary>
    private static DateTime GetLatestConnectionStepEnd(ConnectionContext context)
    {
        if (context.TimeToConnectSteps.IsEmpty)
        {
            return context.CreatedAt;
        }

        return context.TimeToConnectSteps.Max(x => x.Value.End);
    }

    private ConnectionContext? FindConnectionContext(Guid connectionId)
    {
        // Does a linear scan over every flow's attempts and returns the first attempt with a
        // matching id, in queue order.
        return _contexts.SelectMany(flowContext => flowContext.Connections).FirstOrDefault(context => context.Id == connectionId);
    }

    /// <summary>
    /// Only a Connected status marks the attempt as established; every other state is ignored.
    /// CreateNewContext reads this flag on the last flow when a new flow begins.
    /// </summary>
    private void CallbackStatusChanged(object? sender,
        VpnStatusChangedEventArgs e)
    {
        if (e.Status.State != VpnState.Connected)
        {
            return;
        }

        var connectionId = e.Status.Connection.Id;
        var context = FindConnectionContext(connectionId);

        if (context is null)
        {
            _logger.LogWarning("Can not track established VPN connection for id {ConnectionId}", connectionId);
            return;
        }

        context.IsConnectionEstablished = true;
    }

    /// <summary>
    /// Undoes the constructor's registrations. Detaching StatusChanged stops the VPN manager's
    /// event from holding a reference to this object and calling into it after disposal.
    /// </summary>
    public void Dispose()
    {
        _queries.Remove<NewConnectionContextRequest, ConnectionContextIdResponse>();
        _queries.Remove<ConnectionContextRequest, ConnectionContextResponse>();
        _queries.Remove<ConnectionFlowContextDumpRequest, ConnectionFlowContextResponse[]>();
        _queries.Remove<ConnectionFlowContextRequest, ConnectionFlowContextResponse>();
        _query.Unregister<InitialProtocolRequest, InitialProtocolResponse>();
        _query.Unregister<ConnectionContextRequest, ConnectionContextResponse>();
        _events.Unsubscribe<ConnectionFlowProgressed>(HandleTimeToConnectStep);
        _events.Unsubscribe<RetryConnectionSequenceChanged>(HandleRetrySequence);
        _commandTarget.Remove<SetConnectionRecommendationCorrelationId>();
        _vpnConnectionManager.StatusChanged -= CallbackStatusChanged;
    }
}
