using BrareVan.LorbeRel.NetworkConfiguration.Commands;
using BrareVan.LorbeRel.NetworkConfiguration.Routes;
using Microsoft.Extensions.DependencyInjection;

namespace BrareVan.LorbeRel.NetworkConfiguration.Tests;

public class RouteManagerTests
{
    private ServiceProvider _provider = null!;
    private StandInCommandRunner _runner = null!;
    private IRouteManager _routes = null!;

    [SetUp]
    public void SetUp()
    {
        _provider = new ServiceCollection().AddLogging().AddNetworkConfigurationServices().BuildServiceProvider();
        _runner = (StandInCommandRunner)_provider.GetRequiredService<ICommandRunner>();
        _routes = _provider.GetRequiredService<IRouteManager>();
    }

    [TearDown]
    public void TearDown() => _provider.Dispose();

    [Test]
    public async Task FailedAdd_IsNotUndoneLater()
    {
        await _routes.SetRoute("10.6.0.0", "10.6.0.1", "255.255.0.0");
        var second = await _provider.GetRequiredService<IRouteManager>().SetRoute("10.6.0.0", "10.6.0.1", "255.255.0.0");
        Assert.That(second.IsSuccess, Is.False);
        Assert.That(second.ErrorMessage.ErrorCode, Is.EqualTo(Results.ErrorCode.CommandLine));

        await _routes.RemoveCustomAppliedRoutes("3");

        Assert.That(_runner.Commands.Last(), Is.EqualTo("netsh interface ipv4 delete route 10.6.0.0/16 3"));
    }
}
