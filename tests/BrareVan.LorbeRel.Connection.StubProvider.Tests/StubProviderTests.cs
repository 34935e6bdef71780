using BrareVan.LorbeRel.Connection.Contracts.Providers;
using Microsoft.Extensions.DependencyInjection;

namespace BrareVan.LorbeRel.Connection.StubProvider.Tests;

public class StubProviderTests
{
    [TestCase(false, "Connecting,Connected,Disconnecting,Disconnected")]
    [TestCase(true, "Connecting,Failed")]
    public async Task Stub_provider_reports_its_states(bool failing, string expected)
    {
        var states = new List<string>();
        var builder = new StubConfigurationBuilder { IsFailing = failing };
        builder.WithProviderStateConfiguration(c =>
        {
            foreach (var state in new[] { ProviderState.Connecting, ProviderState.Connected, ProviderState.Disconnecting, ProviderState.Disconnected, ProviderState.Failed })
            {
                c.ForState(state, b => b.OnEntry(t => states.Add(t.To.Name)));
            }
        });
        var services = new ServiceCollection().AddLogging().AddStubProvider();
        services.AddScoped(_ => (StubConfiguration)builder.Build());
        await using var scope = services.BuildServiceProvider().CreateAsyncScope();
        var provider = scope.ServiceProvider.GetRequiredKeyedService<IConnectionProvider>(typeof(StubConfiguration));

        provider.Start();
        await Task.Delay(1800);
        provider.Stop();
        await Task.Delay(1300);

        Assert.That(string.Join(",", states), Is.EqualTo(expected));
    }
}
