using System.Reflection;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using BrareVan.LorbeRel.Vpn.Contracts.Requests;
using LorbeRel.Application.Services.AutoConnect;
using LorbeRel.Core.Contracts.Models.Resiliency;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Messages.AutoConnect;
using LorbeRel.Core.Models.Analytics;

namespace BrareVan.LorbeRel.Meshnet.App.Tests;

public class AutoConnectTests
{
    [Test]
    public async Task TheAppConnectsOnItsOwn_WhenTheServiceIsReadyOnAnAutoConnectNetwork_UntilAutoConnectIsStopped()
    {
        var host = DispatchProxy.Create<IEventFacade, Host>();
        var handler = new AutoConnectPreferencesHandler(new AutoConnectNetwork(), DispatchProxy.Create<IVpnConnectionStateService, Host>(),
            DispatchProxy.Create<ICurrentUser, Host>(), host);
        var ready = new ServiceStatusChangedArguments(ServiceStatus.Started);

        await handler.OnServiceStatusChanged(ready, default);
        await handler.Handle(new AutoConnectSuspendedStateChanged(true), default);
        await handler.OnServiceStatusChanged(ready, default);

        var published = ((Host)(object)host).Published;
        Assert.That(published, Has.Count.EqualTo(1));
        Assert.That(((LegacyConnectionRequested)published[0]).UiConnectParameters.AnalyticsData!.Origin, Is.EqualTo(ConnectOrigin.AutoConnect));
    }

    /// <summary> No VPN connection is active, the user is logged in, and what is published is kept. </summary>
    public class Host : DispatchProxy
    {
        public List<object> Published { get; } = [];

        protected override object? Invoke(MethodInfo? method, object?[]? args) => method!.Name switch
        {
            "get_IsActive" => false,
            "IsLoggedIn" => true,
            "Publish" => Record(args![0]!),
            _ => throw new NotSupportedException(method.Name)
        };

        private Task Record(object message)
        {
            Published.Add(message);
            return Task.CompletedTask;
        }
    }

    private sealed class AutoConnectNetwork : IAutoConnectResolver
    {
        public Task<bool> IsNetworkAutoConnectable() => Task.FromResult(true);
    }
}
