using System.Reflection;
using BrareVan.Communication.Pipes.Discovery;
using BrareVan.Infrastructure.Settings.Configuration;
using BrareVan.Infrastructure.Settings.Extensions;
using BrareVan.Infrastructure.Settings.Sqlite.Extensions;
using BrareVan.LorbeRel.Vpn.Contracts.Notifications;
using LorbeRel.Application.Services.Service;
using LorbeRel.Application.UIServices.Shell.Startup.Handlers;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Service.Contracts.Interfaces.Settings;
using LorbeRel.Service.Contracts.Models;
using LorbeRel.Service.Contracts.Models.Settings;
using LorbeRel.ServiceProxy.Settings;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;

namespace LorbeRel.Application.Tests;

public class ServiceSettingsTests
{
    [Test]
    public async Task TheKillSwitchIsReadFromTheServicesSettingsAndPausedThroughItsPipe()
    {
        var pipes = new Pipes();
        var dir = Directory.CreateTempSubdirectory("service-settings-").FullName;
        var db = Path.Combine(dir, "service.db");
        // As the service writes it.
        var services = new ServiceCollection();
        services.AddUserSettings((SettingsKey)"service").UseSqlite(db);
        using (var provider = services.AddSingleton<IConfiguration>(new ConfigurationManager()).AddConfigForServiceSettings().BuildServiceProvider())
        {
            await provider.GetRequiredService<IServiceSettingsStore>().SetInternetKillSwitch(new InternetKillSwitchSettings { IsEnabled = true });
        }

        var manager = new ServiceSettingsManager(pipes, NullLogger<ServiceSettingsManager>.Instance, db);
        Assert.That(await manager.GetInternetKillSwitchEnabled(), Is.True);
        Assert.That(await new ServiceSettingsManager(pipes, NullLogger<ServiceSettingsManager>.Instance, Path.Combine(dir, "none.db"))
            .GetInternetKillSwitchEnabled(), Is.False);
        await manager.TemporarilyDisableKillSwitch();
        Assert.That(pipes.Service.Calls, Is.EqualTo(new[] { nameof(ISettingsGrpc.PauseInternetKillSwitch) }));

        // At startup the enabled kill switch gets its leak block back: false is the service's "reapply".
        await new KillSwitchReEnableHandler(manager).Execute(default);
        Assert.That(pipes.Service.Calls.Last(), Is.EqualTo(nameof(ISettingsGrpc.ToggleInternetUsingLeakBlock)));
        Assert.That(pipes.Service.Arguments.Last(), Is.EqualTo(new object[] { false }));
    }

    [Test]
    public async Task TheAppKillSwitchResumesOnlyAfterTheDisconnectItWasPausedFor()
    {
        var pipes = new Pipes();
        var suspend = new KillSwitchSuspendService(pipes);
        await suspend.Handle(Changed(VpnState.Disconnected), default);
        await suspend.PauseForNextDisconnect();
        await suspend.Handle(Changed(VpnState.Disconnecting), default);
        await suspend.Handle(Changed(VpnState.Disconnected), default);
        await suspend.Handle(Changed(VpnState.Disconnected), default);

        Assert.That(pipes.Service.Calls, Is.EqualTo(new[] { nameof(ISettingsGrpc.PauseKillSwitch), nameof(ISettingsGrpc.UnpauseKillSwitch) }));
    }

    private static VpnConnectionStateChanged Changed(VpnState state) => new(new VpnConnectionState(state, null, null, null));

    /// <summary> The VPN service's settings pipe, recording what it is asked. </summary>
    private sealed class Pipes : IPipeDiscovery, IPipeCaller<ISettingsGrpc>
    {
        private readonly ISettingsGrpc _service = DispatchProxy.Create<ISettingsGrpc, Recorder>();
        public Recorder Service => (Recorder)(object)_service;
        public IPipeCaller<T> GetCaller<T>() where T : class => (IPipeCaller<T>)(object)this;
        public Task<bool> IsActive() => Task.FromResult(true);
        public Task InvokeAll(Func<ISettingsGrpc, Task> invoke, CancellationToken token) => invoke(_service);
        public Task InvokeFirst(Func<ISettingsGrpc, Task> invoke, CancellationToken token) => invoke(_service);
        public Task<TResult> InvokeFirstOrDefault<TResult>(Func<ISettingsGrpc, Task<TResult>> invoke, TResult defaultResult, CancellationToken token) =>
            invoke(_service);
    }

    public class Recorder : DispatchProxy
    {
        public List<string> Calls { get; } = [];
        public List<object?[]?> Arguments { get; } = [];

        protected override object? Invoke(MethodInfo? targetMethod, object?[]? args)
        {
            Calls.Add(targetMethod!.Name);
            Arguments.Add(args);
            return targetMethod.ReturnType == typeof(Task<bool>) ? Task.FromResult(true) : Task.CompletedTask;
        }
    }
}
