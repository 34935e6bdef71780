using System.Reflection;
using Autofac;
using Autofac.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using BrareVan.Communication.Pipes;
using BrareVan.Communication.Pipes.Client;
using BrareVan.Communication.Pipes.Encryption;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.Communication.Pipes.Server;
using BrareVan.Communication.InProcess;
using BrareVan.FendaTo.AlriTra;
using BrareVan.FendaTo.Core.Interfaces;
using BrareVan.Infrastructure.Settings;
using BrareVan.Liberation.Configuration;
using BrareVan.Liberation.PacketDivert.Extensions.Autofac;
using BrareVan.LorbeRel.Infrastructure.States.RegisterIoc;
using BrareVan.LorbeRel.ThreatProtection.Abstractions;
using BrareVan.LorbeRel.Security.Contracts.UserSession.Context;
using BrareVan.LorbeRel.ThreatProtection.Runner.AutoFac;
using BrareVan.LorbeRel.ThreatProtection.Runner;
using BrareVan.LorbeRel.ThreatProtection.Runner.Contracts;
using BrareVan.LorbeRel.ThreatProtection.Runner.FileInteraction;
using BrareVan.LorbeRel.ThreatProtection.UI.Common;
using BrareVan.LorbeRel.ThreatProtection.UI.Services;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Infrastructure;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Infrastructure.Clients;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Infrastructure.Clients.Ipc;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Infrastructure.Interfaces;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Initiator;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Settings;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateRegistry;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Token;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.UserData;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Service.HealthCheck;
using ServiceInstaller.StandIn;
using ThreatProtectionService.PrineVan;
using static BrareVan.LorbeRel.ThreatProtection.UI.Tests.TpServiceFixture;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Tests;

/// <summary>
/// The state controller with the registrations of 036's ServicesModule and GrpcClientModule; the app service
/// side is the VPN service's TP runner module on its own pipe, which answers the user's security context too.
/// Under the service control manager stand-in the TP service's entry is a script; the TP service itself is
/// the fixture's, so the controller pushes token and settings to it.
/// </summary>
public class StateControllerTests
{
    [Test]
    public async Task TryStart_StartsTheServiceThroughTheRunner_PushesTokenAndSettings_TryStopStopsIt()
    {
        var root = Directory.CreateTempSubdirectory("tp-ctl-").FullName;
        Environment.SetEnvironmentVariable("LORBEREL_SERVICES", Path.Combine(root, "services.tsv"));
        SandboxAssembliesCache.Initialize(Assembly.GetEntryAssembly()!, Path.Combine(root, "LorbeRel.exe"));
        var program = ThreatProtectionConfig.GetThreatProtectionAppPath();
        Directory.CreateDirectory(Path.GetDirectoryName(program)!);
        File.WriteAllText(program, "#!/bin/sh\nexec sleep 300\n");
        File.SetUnixFileMode(program, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
        var name = $"brarevan\\test\\{Guid.NewGuid():N}\\";
        var keys = Service.GetRequiredService<IKeyStorage>();

        var runner = new ContainerBuilder();
        runner.Populate(Endpoint(keys, name + "app", name + "ui"));
        runner.RegisterModule<AutoFacThreatProtectionModule>();
        runner.AddPacketDivert();
        runner.RegisterType<LocalServiceInstaller>().As<IServiceInstaller>();
        runner.RegisterType<SandboxAssembliesCacheProvider>().As<ISandboxAssembliesCacheProvider>();
        runner.RegisterType<LorbeRelDirectoryDetector>().As<ILorbeRelDirectoryDetector>();
        runner.RegisterInstance(new NoCrashReports()).As<ICrashReporting>();
        using var app = runner.Build();
        app.Resolve<IQuery>().TryRegister<GetSecurityContext, SecurityContext>(_ => Task.FromResult<SecurityContext?>(new(new(1, "user", "user@localhost", true), [])));

        await using var ui = Endpoint(keys, name + "ui", name + "app", PipeServerNames.ThreatProtectionServiceServerBaseName)
            .AddStateRegistry()
            .AddEventBus(_ => { })
            .AddSingleton<IDeveloperAnalytics, DebuggerEvents>()
            .AddSingleton(Ui.GetRequiredService<IThreatProtectionTokenProvider>())
            .AddSingleton<ThreatProtectionFeatureStates>()
            .AddSingleton<IThreatProtectionProxyClient, ThreatProtectionProxyClient>()
            .AddSingleton<IWinServiceManagerIpcClient, WinServiceManagerIpcClient>()
            .AddSingleton<IWinServiceManagerClient, WinServiceManagerClient>()
            .AddSingleton<IFeatureConfigFacade, CurrentApp>()
            .AddSingleton<IThreatProtectionAvailabilityCheck, ThreatProtectionAvailabilityCheck>()
            .AddSingleton<IThreatProtectionUserSettingsHelper, ThreatProtectionUserSettingsHelper>()
            .AddSingleton<IUserContextProvider, UserContextProvider>()
            .AddSingleton(Service.GetRequiredService<ISettings>())
            .AddSingleton<IThreatProtectionSettingsStore, ThreatProtectionSettingsStore>()
            .AddSingleton<ITpSettingsStoreReadiness, TpSettingsStoreReadiness>()
            .Configure<RemoteConfig>(c => c.MonitoringUrl = "http://127.0.0.1/monitoring")
            .AddSingleton<IThreatProtectionUrlProvider, ThreatProtectionUrlProvider>()
            .AddSingleton(Options.Create(new ThreatProtectionServiceOptions { TimeoutStart = TimeSpan.FromSeconds(45), TimeoutStop = TimeSpan.FromSeconds(45), TimeoutPipesUp = TimeSpan.FromSeconds(15) }))
            .AddSingleton<IThreatProtectionInitiator, ThreatProtectionStateController>()
            .BuildServiceProvider();
        await app.Resolve<PipeHost>().Start(CancellationToken.None);
        await ui.GetRequiredService<PipeHost>().Start(CancellationToken.None);
        var controller = ui.GetRequiredService<IThreatProtectionInitiator>();

        Assert.That(await controller.TryStart(CancellationToken.None), Is.True);
        Assert.That(controller.IsThreatProtectionServiceRunning(), Is.True);
        var settings = Service.GetRequiredService<IOptionsMonitor<global::ThreatProtection.Contracts.ThreatProtectionSettings>>();
        Assert.That(() => settings.CurrentValue.WebMonitoringEndpoint, Is.EqualTo("http://127.0.0.1/monitoring").After(5000, 100));
        Assert.That(typeof(PrineVanManager).GetField("_token", BindingFlags.NonPublic | BindingFlags.Instance)!.GetValue(Service.GetRequiredService<PrineVanManager>()), Is.EqualTo("ui-token"));
        Assert.That(await controller.TryStop(CancellationToken.None), Is.True);
        Assert.That(controller.IsThreatProtectionServiceRunning(), Is.False);
        Directory.Delete(root, true);
    }

    private static IServiceCollection Endpoint(IKeyStorage keys, string name, params string[] observed) => new ServiceCollection()
        .AddLogging()
        .AddOptions()
        .AddPipeDefaultTrust()
        .AddPipes(new PipeServerSettings { ServerNamePublic = new PipePublicName(name) },
            new PipeClientSettings { PipeNamesObserved = observed.Select(o => new PipePublicName(o)).ToArray() })
        .AddSingleton(keys);

    private sealed class NoCrashReports : ICrashReporting
    {
        public Task SendException(Exception exception, bool reuseIdentifier = false, bool useCortex = false) => Task.CompletedTask;
    }
}
