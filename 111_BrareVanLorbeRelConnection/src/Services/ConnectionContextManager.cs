/*
 * Keeps an in-memory record of connection flows and the connection attempts inside each, answering
 * query requests and updating that record from bus events and VPN status changes. The constructor
 * wires every handler, so the instance is live once built. New flows and connections come only
 * from CreateNewContext. Event handlers look up connections by id across all flows and log and
 * drop events for ids they cannot find, so a connection must be created before its events arrive.
 * Time-to-connect step timings are stored per connection, with each step's start taken from an
 * explicit time, an earlier step's end or the connection's creation time.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Connection.Common.VPN;
using BrareVan.LorbeRel.Connection.Contracts.Interfaces;
using BrareVan.LorbeRel.Connection.Contracts.Models;
using BrareVan.LorbeRel.Connection.Contracts.Notifications;
using BrareVan.LorbeRel.Connection.Contracts.Requests;
using BrareVan.LorbeRel.Connection.Contracts.Responses;
using BrareVan.LorbeRel.Connection.Exceptions;
using BrareVan.LorbeRel.Connection.Models;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Service.Contracts.Session;

namespace BrareVan.LorbeRel.Connection.Services;

internal class ConnectionContextManager
{
    private readonly ISessionManager _sessionManager;
    /// <summary>
    /// Flows are only ever enqueued here, never dequeued. Enumerating a ConcurrentQueue works on a
    /// snapshot, so queries can read it while CreateNewContext appends.
    /// </summary>
    private readonly ConcurrentQueue<ConnectionFlowContext> _contexts = new();
    private readonly ICrashReportingClient _crashReporting;
    private readonly ILogger _logger;

    public ConnectionContextManager(
        ISessionManager sessionManager,
        IEventTarget events,
        IQueryTarget queries,
        ICrashReportingClient crashReporting,
        IVpnConnectionManager vpnConnectionManager,
        ILoggerFactory loggerFactory)
    {
        _sessionManager = sessionManager;
        _crashReporting = crashReporting;
        _logger = loggerFactory.CreateLogger<ConnectionContextManager>();

        // Query handlers and event subscriptions are registered once, in the constructor, with
        // nothing shown that unregisters them.
        queries.Add<NewConnectionContextRequest, ConnectionContextIdResponse>(CreateNewContext);
        queries.Add<ConnectionContextRequest, ConnectionContextResponse>(GetConnectionContext);
        queries.Add<ConnectionFlowContextDumpRequest, ConnectionFlowContextResponse[]>(GetAllConnectionContexts);
        queries.Add<ConnectionFlowContextRequest, ConnectionFlowContextResponse>(GetConnectionFlowContext);
        queries.Add<InitialProtocolRequest, InitialProtocolResponse>(GetInitialProtocol);
        events.Subscribe<ConnectionFlowProgressed>(HandleTtcStep);
        events.Subscribe<RetryConnectionSequenceChanged>(HandleRetrySequence);
        // VPN status callbacks may arrive outside the bus, but they only read the queue and set a
        // flag on an existing connection context.
        vpnConnectionManager.StatusChanged += CallbackStatusChanged;
    }

    private Task HandleRetrySequence(RetryConnectionSequenceChanged arg)
    {
        var context = FindConnectionContext(arg.ConnectionId);
        if (context is null)
        {
            _logger.LogWarning("No context found for connection {connectionId}", arg.ConnectionId);
            return Task.CompletedTask;
        }

        // The whole sequence is replaced, so the most recent event wins.
        context.RetrySequence = arg.ConnectionProtocolSequence;
        return Task.CompletedTask;
    }

    private Task<ConnectionFlowContextResponse[]> GetAllConnectionContexts(ConnectionFlowContextDumpRequest _)
    {
        return Task.FromResult(_contexts.Select(ContractMapper.Map).ToArray());
    }

    private Task<ConnectionContextResponse> GetConnectionContext(ConnectionContextRequest arg)
    {
        var context = FindConnectionContext(arg.ConnectionId);
        if (context == null)
        {
            // An unknown connection id still yields a mapped response, built from a placeholder
            // whose Id is Guid.Empty, so absence shows as an empty id rather than a null.
            context = new ConnectionContext { Id = Guid.Empty };
        }

        return Task.FromResult(ContractMapper.Map(context));
    }

    private Task<ConnectionFlowContextResponse> GetConnectionFlowContext(ConnectionFlowContextRequest request)
    {
        var context = _contexts.FirstOrDefault(x => x.Id == request.ConnectionFlowId);
        if (context == null)
        {
            context = new ConnectionFlowContext { Id = Guid.Empty };
        }

        var result = context;
        _logger.LogDebug(
            "Requesting the connection flow with id {requestId}. The response flow id {responseId}",
            request.ConnectionFlowId,
            result.Id);

        return Task.FromResult(ContractMapper.Map(result));
    }

    private Task<InitialProtocolResponse> GetInitialProtocol(InitialProtocolRequest arg)
    {
        var flowCtx = _contexts.FirstOrDefault(x => x.Id == arg.ConnectionFlowId);
        // Connections are enqueued in creation order, so the first one is the flow's earliest
        // attempt, and its protocol is the initial one.
        var connection = flowCtx?.Connections.FirstOrDefault();
        // With no matching flow or no connection yet, the reply is the default value of the
        // response type.
        var reply = connection is not null
            ? new InitialProtocolResponse { Protocol = connection.Protocol }
            : default;

        return Task.FromResult(reply);
    }

    private Task HandleTtcStep(ConnectionFlowProgressed arg)
    {
        var context = FindConnectionContext(arg.ConnectionId);
        if (context is null)
        {
            _logger.LogWarning("No context found for connection {connectionId}", arg.ConnectionId);
            return Task.CompletedTask;
        }

        // A repeated step is ignored, so the first reported timing for that step is kept.
        if (context.TimeToConnectSteps.ContainsKey(arg.Step))
        {
            _logger.LogWarning(
                "Connection {connectionId} TTC step {step} already exists",
                arg.ConnectionId,
                arg.Step);
            return Task.CompletedTask;
        }

        // The start is chosen in this order: the latest recorded step end if
        // UsePreviousStepOrInitTime is set, otherwise the explicit StartTimestamp if no StartStep
        // is given, otherwise the end of StartStep. For example, with steps ending at 10:00:05 and
        // 10:00:07 and the flag set, the start is 10:00:07. An end of 10:00:09 then logs 2000 ms.
        var stepStart = arg.UsePreviousStepOrInitTime
            ? GetLatestConnectionStepEnd(context)
            : arg.StartStep is null
                ? arg.StartTimestamp.ToUniversalTime()
                : GetRelativeConnectionStepEnd(context, arg.StartStep.Value);
        // The end is converted to UTC like the explicit start, so the logged duration compares
        // times of the same kind.
        var stepEnd = arg.EndTimestamp.ToUniversalTime();

        // Between the ContainsKey check and this add, another handler may insert the same step.
        // The existing entry then stays, but the duration below is still logged with this event's
        // times.
        if (!context.TimeToConnectSteps.TryAdd(
            arg.Step,
            new TimeToConnectStepTiming(stepStart, stepEnd)))
        {
            _logger.LogWarning(
                "Potential race condition: Connection {connectionId} TTC step {step} TryAdd failed",
                arg.ConnectionId,
                arg.Step);
        }

        _logger.LogInformationForReport(
            "Connection {connectionId} TTC step {step} occurred: {durationMs} ms",
            arg.ConnectionId,
            arg.Step,
            (stepEnd - stepStart).TotalMilliseconds);

        return Task.CompletedTask;
    }

    /// <summary>
    /// A start step that has no recorded timing is reported to crash reporting, along with the list
    /// of steps that do exist. The method then uses the latest step end, so a timing is still
    /// stored.
    /// </summary>
    private DateTime GetRelativeConnectionStepEnd(ConnectionContext ctx, Connection.Contracts.Enums.ConnectionStep startStep)
    {
        if (ctx.TimeToConnectSteps.ContainsKey(startStep))
        {
            return ctx.TimeToConnectSteps[startStep].End;
        }

        _crashReporting.SendException(
            new ConnectionStepException($"Connection step {startStep} not found"),
            extraData: new Dictionary<string, object>
            {
                { "Existing steps", string.Join(", ", ctx.TimeToConnectSteps.Keys.Select(x => x.ToString())) },
            });

        // Fallback to latest time
        return GetLatestConnectionStepEnd(ctx);
    }

    private static DateTime GetLatestConnectionStepEnd(ConnectionContext ctx)
    {
        // Takes the latest end among all recorded steps, not the end of the most recently added
        // one. With no steps yet, it falls back to the connection's creation time.
        return ctx.TimeToConnectSteps.Count > 0
        ? ctx.TimeToConnectSteps.Max(x => x.Value.End)
        : ctx.CreatedAt;
    }

    private ConnectionContext? FindConnectionContext(Guid connectionId)
    {
        // This is a linear scan over every flow and every connection in it, returning the first
        // connection whose id matches.
        return _contexts.SelectMany(flowCtx => flowCtx.Connections)
                        .FirstOrDefault(ctx => ctx.Id == connectionId);
    }

    private void CallbackStatusChanged(object? sender, VpnStatusChangedEventArgs e)
    {
        // Only the Connected state is acted on. Other states leave the context unchanged, so
        // IsConnectionEstablished is never cleared here.
        if (e.Status.State is not VpnState.Connected)
        {
            return;
        }

        var connectionId = e.Status.Connection.Id;
        var ctx = FindConnectionContext(connectionId);
        if (ctx is null)
        {
            _logger.LogWarning("Can not track established VPN connection for id {connectionId}", connectionId);
            return;
        }

        ctx.IsConnectionEstablished = true;
    }

    internal Task<ConnectionContextIdResponse> CreateNewContext(NewConnectionContextRequest request)
    {
        ConnectionFlowContext? flowCtx;
        // An empty flow id means the caller is starting a new flow. The flow takes its id from the
        // session manager and is added to the queue before the connection is created.
        if (request.ConnectionFlowId == Guid.Empty)
        {
            flowCtx = new ConnectionFlowContext
            {
                Id = _sessionManager.GetGuid(true),
                FromNoNet = request.FromNoNet
            };
            _contexts.Enqueue(flowCtx);

            _logger.LogDebug("Initiating new connection flow {flowId}", flowCtx.Id);
        }
        else
        {
            // A non-empty id joins an existing flow. If the id is unknown, flowCtx is null and the
            // default response below is returned without creating a connection.
            flowCtx = _contexts.FirstOrDefault(ctx => ctx.Id == request.ConnectionFlowId);
        }

        if (flowCtx is null)
        {
            _logger.LogDebug("Connection flow is null, returning default response");
            return Task.FromResult(default(ConnectionContextIdResponse));
        }

        // The connection's id comes from the session manager, and its Protocol is what
        // GetInitialProtocol later reports for the first connection in the flow.
        var ctx = new ConnectionContext
        {
            Id = _sessionManager.GetGuid(false),
            Protocol = request.Protocol,
        };

        flowCtx.Connections.Enqueue(ctx);
        return Task.FromResult(new ConnectionContextIdResponse()
        {
            ConnectionFlowId = _sessionManager.GetGuid(true),
            ConnectionId = _sessionManager.GetGuid(false)
        });
    }
}
