using System.Reflection;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Meshnet.App.Messages.Meshnet;
using BrareVan.LorbeRel.Meshnet.App.UIServices.Meshnet;
using BrareVan.LorbeRel.Meshnet.App.UIServices.Meshnet.Demander;
using BrareVan.LorbeRel.Meshnet.App.UIServices.Meshnet.SafetyBasics;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Contracts.Models.Resiliency;
using LorbeRel.Core.Interfaces.Resiliency;
using Microsoft.Extensions.Logging.Abstractions;

namespace BrareVan.LorbeRel.Meshnet.App.Tests;

public class MeshnetStateControllerTests
{
    [Test]
    public async Task A_reconnect_that_fails_after_Start_does_not_block_the_next_Start()
    {
        var controller = new MeshnetStateController(null!, null!, null!, null!, DispatchProxy.Create<IEventFacade, Host>(),
            null!, null!, null!, null!, DispatchProxy.Create<IServiceHealthChecker, Host>(), null!,
            NullLogger<MeshnetStateController>.Instance, null!, null!);
        await controller.Handle(new MeshnetConnectAfterEnablingMesh(), default);

        Assert.ThrowsAsync<InvalidOperationException>(() => controller.Start());

        Assert.That(controller.Start().Wait(TimeSpan.FromSeconds(5)), Is.True);
    }

    [Test]
    public async Task A_user_start_whose_demands_are_declined_leaves_the_setting_off()
    {
        var config = DispatchProxy.Create<IMeshnetUserConfigStore, ReadyHost>();
        var controller = new MeshnetStateController(null!, config, null!, null!, DispatchProxy.Create<IEventFacade, ReadyHost>(),
            DispatchProxy.Create<IMeshnetDemandResolver, ReadyHost>(), DispatchProxy.Create<IMeshnetSafetyBasicsResolver, ReadyHost>(),
            null!, null!, DispatchProxy.Create<IServiceHealthChecker, ReadyHost>(), null!,
            NullLogger<MeshnetStateController>.Instance, null!, null!);

        await controller.Start(userRequested: true);

        Assert.That(await config.GetEnabled(), Is.False);
    }

    /// <summary> The service is ready, safety basics are accepted and the user declines a demand. </summary>
    public class ReadyHost : DispatchProxy
    {
        private bool _enabled;

        protected override object? Invoke(MethodInfo? method, object?[]? args)
        {
            switch (method!.Name)
            {
                case "get_LastServiceStatus": return ServiceStatus.AllChannelsReady;
                case "UserAcceptedSafetyBasics": return Task.FromResult(true);
                case "UserAcceptedAllDemands": return Task.FromResult(false);
                case "GetEnabled": return Task.FromResult(_enabled);
                case "SetEnabled": _enabled = (bool)args![0]!; return Task.CompletedTask;
                case "Publish": return Task.CompletedTask;
                default: throw new NotSupportedException(method.Name);
            }
        }
    }

    /// <summary> The service is stopped and publishing fails. </summary>
    public class Host : DispatchProxy
    {
        protected override object? Invoke(MethodInfo? method, object?[]? args) => method!.Name switch
        {
            "get_LastServiceStatus" => ServiceStatus.Stopped,
            "Publish" => Task.FromException(new InvalidOperationException("publish failed")),
            _ => throw new NotSupportedException(method.Name)
        };
    }
}
