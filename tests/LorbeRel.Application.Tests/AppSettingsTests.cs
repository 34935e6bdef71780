using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Settings;
using BrareVan.LorbeRel.Network.Contracts.CurrentNetwork;
using LorbeRel.Application.Configuration;
using LorbeRel.Application.Services.Settings;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Interfaces.Connection;
using LorbeRel.Core.Interfaces.LeapOnboarding;
using LorbeRel.Core.Interfaces.MessageBoxes;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Notifications.LeapOnboarding;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Core.Models.Vpn;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace LorbeRel.Application.Tests;

public class AppSettingsTests
{
    private readonly string _database = Path.Combine(Path.GetTempPath(), "app-settings-" + Guid.NewGuid(), "app.db");
    private readonly Network _network = new();

    /// <summary> As AddApplication joins the settings; the network module gives ICurrentNetwork. </summary>
    private ServiceProvider Compose() => new ServiceCollection()
        .AddSingleton<IConfiguration>(new ConfigurationBuilder().Build())
        .AddSingleton<ICurrentNetwork>(_network)
        .AddAppSettings(_database)
        .BuildServiceProvider();

    [Test]
    public void TheShellsSettingsBackedServicesResolve()
    {
        using var provider = Compose();

        Assert.Multiple(() =>
        {
            foreach (var service in new[] { typeof(IAppSettingsManager), typeof(IConnectionSettingsManager), typeof(IConnectionConfigFacade),
                         typeof(IProtocolSetter), typeof(IWifiSecConfigStore), typeof(IMeshnetUserConfigStore), typeof(IUserOnboardingStateProvider), typeof(IAutoConnectResolver),
                         typeof(IAutoConnectPersistedSettings), typeof(IPromotionOnboardingAvailabilityProvider),
                         typeof(IPreferredLocationPersistedSettings), typeof(IAutoProtocolChangeConfigStore) })
            {
                Assert.That(provider.GetService(service), Is.Not.Null, service.Name);
            }
        });
    }

    [Test]
    public async Task OnboardingAndConnectionChoicesOutliveTheApp()
    {
        using (var first = Compose())
        {
            Assert.That(first.GetRequiredService<IUserOnboardingStateProvider>().IsCurrentUserOnboarded(), Is.False);
            await first.GetRequiredService<IEventHandler<LeapOnboardingCompleted>>().Handle(new LeapOnboardingCompleted(), default);
            var connection = first.GetRequiredService<IConnectionConfigFacade>();
            Assert.That(await connection.SetVpnProtocolIfChanged(VpnProtocol.ValsaLia), Is.True);
            Assert.That(await connection.SetVpnProtocolIfChanged(VpnProtocol.ValsaLia), Is.False);
            await connection.SetConnectionType(ConnectionType.Country);
            await connection.SetConnectionQuery(new VpnServerQuery(CountryId: 5));
            first.GetRequiredService<IProtocolSetter>().SetConnectionProtocol(ConnectionProtocol.Auto);
        }

        using var second = Compose();
        var restored = second.GetRequiredService<IConnectionConfigFacade>();
        Assert.That(second.GetRequiredService<IUserOnboardingStateProvider>().IsCurrentUserOnboarded(), Is.True);
        Assert.That(await restored.GetVpnProtocol(), Is.EqualTo(VpnProtocol.ValsaLia));
        Assert.That(await restored.GetConnectionType(), Is.EqualTo(ConnectionType.Country));
        Assert.That((await restored.GetConnectionQueryOrDefault()).CountryId, Is.EqualTo(5));
        Assert.That(await restored.GetConnectionProtocol(), Is.EqualTo(ConnectionProtocol.Auto));
    }

    [Test]
    public async Task TheNetworkIsAutoConnectableOnlyOnWifiWithAutoConnectChosen()
    {
        using var provider = Compose();
        var resolver = provider.GetRequiredService<IAutoConnectResolver>();
        _network.IsConnectedToWifi = true;
        Assert.That(await resolver.IsNetworkAutoConnectable(), Is.False);

        await provider.GetRequiredService<ISettings>().Write(AutoConnectResolver.SelectedTypesKey, new[] { AutoConnectType.OnUntrustedWifi });
        Assert.That(await resolver.IsNetworkAutoConnectable(), Is.True);
        _network.IsConnectedToWifi = false;
        Assert.That(await resolver.IsNetworkAutoConnectable(), Is.False);
    }

    private class Network : ICurrentNetwork
    {
        public event EventHandler<NetworkChangedEventArgs>? NetworkChanged;
        public bool IsConnectedToWifi { get; set; }
        public bool IsConnectedToEthernet => !IsConnectedToWifi;
        public bool IsConnectedToCellular => false;
        public Task<bool> IsConnectedToInternet(CancellationToken ct = default) => Task.FromResult(true);
        public Task<bool> IsMelranexApiAvailable(CancellationToken ct) => Task.FromResult(true);
    }
}
