using BrareVan.LorbeRel.Monitor.Zone.Configuration;
using BrareVan.LorbeRel.Monitor.Zone.Extensions;
using Microsoft.Extensions.DependencyInjection;

namespace BrareVan.LorbeRel.Monitor.Zone.Tests;

public class MonitorPillarTests
{
    private class View;
    private class ViewModel;

    [Test]
    public void AddToMonitorPillar_RegistersEachItem_WithViewModelOnlyWhereGiven()
    {
        using var provider = new ServiceCollection()
            .AddToMonitorPillar<View, ViewModel>(3)
            .AddToMonitorPillar<View>(1, _ => { })
            .BuildServiceProvider();

        var items = provider.GetServices<MonitorZoneItemRegistration>().ToList();
        Assert.That(items.Select(i => (i.Weight, i.ViewModelType)), Is.EqualTo(new[] { (3, typeof(ViewModel)), (1, (Type?)null) }));
        Assert.That(provider.GetService<View>(), Is.Not.Null);
    }
}
