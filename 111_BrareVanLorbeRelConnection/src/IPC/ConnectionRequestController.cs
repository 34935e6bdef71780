/*
 * Routes three VPN command types that arrive on an event target to every handler registered for
 * that command type. Start, which OnAfterStartup calls, makes the three subscriptions, and Stop,
 * which Dispose calls, removes them. For each command, handlers are resolved from the service
 * provider and run at the same time. A handler's failure is logged and counted instead of being
 * passed on to the caller.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.LorbeRel.Connection.Contracts.Communication;
using BrareVan.LorbeRel.Connection.IPC.Handlers;
using LorbeRel.Core.Contracts.Interfaces.Startup;

namespace BrareVan.LorbeRel.Connection.IPC;

internal class ConnectionRequestController : IConnectionRequestController, IAfterStartup, IDisposable
{
    private readonly IEventTarget _eventTarget;
    private readonly ILogger<ConnectionRequestController> _logger;
    private readonly IServiceProvider _serviceProvider;

    public ConnectionRequestController(
        IEventTarget eventTarget,
        ILogger<ConnectionRequestController> logger,
        IServiceProvider serviceProvider)
    {
        _eventTarget = eventTarget;
        _logger = logger;
        _serviceProvider = serviceProvider;
    }

    public Task OnAfterStartup()
    {
        Start();
        return Task.CompletedTask;
    }

    public void Start()
    {
        _eventTarget.Subscribe<ConnectToVpnCommand>(OnVpnCommand);
        _eventTarget.Subscribe<DisconnectFromVpnCommand>(OnVpnCommand);
        _eventTarget.Subscribe<ReconnectToVpnCommand>(OnVpnCommand);
    }

    private IEnumerable<IVpnEventHandler<T>> GetHandlers<T>() where T : VpnEvent
    {
        // Falls back to an empty array when the provider returns null, so OnVpnCommand always has
        // a sequence to enumerate.
        var handlers = _serviceProvider.GetService<IEnumerable<IVpnEventHandler<T>>>();
        return handlers ?? Array.Empty<IVpnEventHandler<T>>();
    }

    private async Task OnVpnCommand<T>(T command, CancellationToken ct)
        where T : VpnEvent
    {
        var handlers = GetHandlers<T>();

        // Each handler catches its own exception, so one throwing handler neither stops the others
        // nor faults Task.WhenAll; a success is tagged with a null exception.
        var tasks = handlers.Select(async handler =>
        {
            try
            {
                await handler.Handle(command).ConfigureAwait(false);
                return (handler, null!);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Handler {Handler} failed for {CommandType}", handler.GetType().Name, typeof(T).Name);
                return (handler, ex);
            }
        });

        // Keeps only the failed results; for example, three handlers with one throwing give a
        // count of one and a single warning.
        var results = (await Task.WhenAll(tasks).ConfigureAwait(false))
        .Where(r => r.Item2 != null)
        .ToList();

        if (results.Count > 0)
        {
            _logger.LogWarning("{Count} failures are detected for {CommandType}", results.Count, typeof(T).Name);
        }
    }

    public void Stop()
    {
        _eventTarget.Unsubscribe<ConnectToVpnCommand>(OnVpnCommand);
        _eventTarget.Unsubscribe<DisconnectFromVpnCommand>(OnVpnCommand);
        _eventTarget.Unsubscribe<ReconnectToVpnCommand>(OnVpnCommand);
    }

    public void Dispose()
    {
        // Any exception from Stop is discarded, so disposal itself never throws.
        try
        {
            Stop();
        }
        catch
        {}
    }
}
