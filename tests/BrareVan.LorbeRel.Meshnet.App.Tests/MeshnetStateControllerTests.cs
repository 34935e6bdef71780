using System.Reflection;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Meshnet.App.Messages.Meshnet;
using BrareVan.LorbeRel.Meshnet.App.UIServices.Meshnet;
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
