using System.Reflection;
using Autofac;
using System.ServiceProcess;
using BrareVan.Communication.Pipes;
using BrareVan.Communication.Pipes.Discovery;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.Drivers.NDivert.Wrapper;
using BrareVan.Liberation.Configuration;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Events;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Models.NetworkAdapter;
using LorbeRel.Service.Configuration;
using LorbeRel.Service.Tests;
using LorbeRel.ServiceProxy.NetworkAdapter;
using LorbeRel.ServiceProxy.Settings;
using Microsoft.Extensions.DependencyInjection;

namespace LorbeRel.Service.Jobs.Tests;

using ServiceState = BrareVan.LorbeRel.ThreatProtection.Abstractions.Events.ServiceState;

public class ServiceJobsTests
{
    private static readonly PropertyInfo WorkerRunning = Type.GetType(
        "BrareVan.LorbeRel.FendaTo.FendaToWorker.StandInWorker, BrareVan.LorbeRel.FendaTo")!.GetProperty("IsRunning")!;
    private readonly CancellationTokenSource _stop = new();
    private string _root = null!;
    private MelranexContainer _service = null!;
    private ServiceProvider _client = null!;

    [OneTimeSetUp]
    public async Task StartService()
    {
        _root = Directory.CreateTempSubdirectory("lorberel-jobs-").FullName;
        Environment.SetEnvironmentVariable(ApplicationPaths.RootEnvironmentVariable, _root);
        Environment.SetEnvironmentVariable("LORBEREL_SERVICES", Path.Combine(_root, "services.tsv"));
        Directory.CreateDirectory(ApplicationPaths.ProgramData);
        File.WriteAllText(ApplicationPaths.RemoteConfigFilePath, """{ "LorbeRel": { "FendatoWorkerEnabled": true } }""");
        // The service's executable in its build output, where the programs it starts were placed by the build.
        SandboxAssembliesCache.Initialize(typeof(MelranexContainer).Assembly,
            typeof(ServiceJobsTests).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().Single(a => a.Key == "LorbeRel.Service").Value);

        _service = await Program.Start(_stop.Token);
        _client = ServiceClient.Create(_service, $"brarevan\\test\\{Guid.NewGuid():N}");
        await _client.GetRequiredService<PipeHost>().Start(_stop.Token);
    }

    [OneTimeTearDown]
    public async Task StopService()
    {
        Assert.That(WorkerRunning.GetValue(null), Is.True, "the analytics worker ran with the service");
        _stop.Cancel();
        await Program.Shutdown(_service);
        Assert.That(WorkerRunning.GetValue(null), Is.False, "the analytics worker stopped with the service");
        await _client.DisposeAsync();
        Directory.Delete(_root, true);
    }

    [Test]
    public async Task Kill_switch_with_allowed_apps_is_put_in_the_driver_then_lifted()
    {
        var settings = _client.GetRequiredService<IPipeDiscovery>().GetCaller<ISettingsGrpc>();
        // The driver wrapper interface is internal to 077: the stand-in is resolved under its type.
        var driver = (StandInNDivertDriver)_service.Resolve<ILifetimeScope>().Resolve(typeof(StandInNDivertDriver).GetInterface("INDivertWrapper")!);

        await settings.InvokeFirst(c => c.SetInternetKillSwitch(new() { IsEnabled = true, WhitelistedApps = ["/opt/app/browser"] }), _stop.Token);
        Assert.That(() => driver.Layers.GetValueOrDefault("KillSwitch") is StandInNDivertDriver.BlockRule rule
            && rule.WhitelistedApps.Contains("/opt/app/browser"), Is.True.After(10000, 100));

        await settings.InvokeFirst(c => c.SetInternetKillSwitch(new() { IsEnabled = false }), _stop.Token);
        Assert.That(() => driver.Layers.ContainsKey("KillSwitch"), Is.False.After(10000, 100));
    }

    [Test]
    public async Task Threat_protection_service_is_started_at_the_version_then_stopped()
    {
        var query = _client.GetRequiredService<IQuery>();
        var options = new QueryOptions(TimeSpan.FromSeconds(60));

        var started = await query.Query<TpServiceStart, ServiceState>(new("1.2.3"), e => e.LastException, options);
        Assert.That(ThreatProtectionLog, Does.Contain("Threat Protection service started").After(20000, 100));
        var stopped = await query.Query<TpServiceStop, ServiceState>(default, e => e.LastException, options);

        Assert.That(started!.Status, Is.EqualTo(ServiceControllerStatus.Running));
        Assert.That(stopped!.Status, Is.EqualTo(ServiceControllerStatus.Stopped));
        Assert.That(ThreatProtectionLog(), Does.Contain("Threat Protection Service Stop exiting"));
    }

    // The program's own log under the machine folders of this root, as the program sees them.
    private string ThreatProtectionLog() => string.Concat(Directory.EnumerateFiles(
        Path.Combine(_root, "CommonApplicationData", "LorbeRel", "logs"), "threat-protection-*.log").Select(File.ReadAllText));

    [Test]
    public async Task Main_network_adapter_of_this_machine_is_answered()
    {
        var adapters = _client.GetRequiredService<IPipeDiscovery>().GetCaller<INetworkAdapterTypeInformationGrpc>();

        var main = await adapters.InvokeFirstOrDefault(c => c.GetMainNetworkAdapterInformation(), NetworkAdapterTypeInformation.Empty, _stop.Token);

        Assert.That(main.IsEmpty(), Is.False);
    }
}
