/*
 * Turns StartTpLiteQuickConnect commands into automatic quick-connect requests with the TPLite
 * analytics origin. The handler is registered with the command target in the constructor and
 * removed in Dispose, so it answers commands only while the object is alive and undisposed.
 */
using BrareVan.Communication.InProcess;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.LorbeRel.Vpn.Contracts.Requests;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.UiStates;

namespace BrareVan.LorbeRel.Vpn.Handlers;

public sealed class StartVpnQuickConnectHandler : IDisposable
{
    private readonly IEventFacade _eventFacade;
    private readonly ICommandTarget _commandTarget;

    public StartVpnQuickConnectHandler(IEventFacade eventFacade, ICommandTarget commandTarget)
    {
        _eventFacade = eventFacade;
        _commandTarget = commandTarget;

        // Registering in the constructor makes the handler active as soon as the object is built,
        // so Dispose must be called to unregister it.
        _commandTarget.Add<StartTpLiteQuickConnect>(HandleVpnConnectionFromTpLite);
    }

    private Task HandleVpnConnectionFromTpLite(StartTpLiteQuickConnect command, CancellationToken ct)
    {
        var uiConnectParameters = new UiConnectParameters
        {
            ConnectionType = ConnectionType.AutomaticQuickConnect,
            AnalyticsData = new()
            {
                Origin = ConnectOrigin.TPLite,
            },
        };

        // The publish is not awaited. The command completes immediately, without waiting for the
        // connection attempt.
        _eventFacade.PublishAndForget(new LegacyConnectionRequested(uiConnectParameters));

        return Task.CompletedTask;
    }

    public void Dispose()
    {
        _commandTarget.Remove<StartTpLiteQuickConnect>();
    }
}
