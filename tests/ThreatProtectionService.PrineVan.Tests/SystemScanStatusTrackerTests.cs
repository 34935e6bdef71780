using System.Reflection;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.LorbeRel.Infrastructure.States;
using Microsoft.Extensions.Logging.Abstractions;
using ThreatProtection.Contracts.FileProtection;
using ThreatProtectionService.PrineVan.FileProtection;

namespace ThreatProtectionService.PrineVan.Tests;

public class SystemScanStatusTrackerTests
{
    public class Nothing : DispatchProxy
    {
        protected override object? Invoke(MethodInfo? targetMethod, object?[]? args) => null;
    }

    [Test]
    public void ScanStaysRunningWhenItsCancelFails()
    {
        var tracker = new SystemScanStatusTracker(DispatchProxy.Create<IStateRegistry, Nothing>(),
            DispatchProxy.Create<IEventSource, Nothing>(), NullLogger<SystemScanStatusTracker>.Instance);
        tracker.Start(() => { });

        Assert.Throws<InvalidOperationException>(() => tracker.Stop(() => throw new InvalidOperationException()));

        Assert.That(tracker.State, Is.EqualTo(SystemScanState.Running));
    }
}
