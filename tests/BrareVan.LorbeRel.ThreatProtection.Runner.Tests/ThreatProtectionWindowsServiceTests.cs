using System.Reflection;
using System.ServiceProcess;
using Autofac;
using Autofac.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection;
using BrareVan.Communication.Pipes;
using BrareVan.Communication.Pipes.Discovery;
using BrareVan.Communication.Pipes.Encryption;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.Liberation.Configuration;
using BrareVan.Liberation.PacketDivert;
using BrareVan.Liberation.PacketDivert.Extensions.Autofac;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Events;
using BrareVan.LorbeRel.ThreatProtection.Runner.AutoFac;
using BrareVan.LorbeRel.ThreatProtection.Runner.Contracts;
using BrareVan.LorbeRel.ThreatProtection.Runner.FileInteraction;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Service.HealthCheck;
using ServiceInstaller.StandIn;

namespace BrareVan.LorbeRel.ThreatProtection.Runner.Tests;

// The TP service program is a script here that records its command line and runs until stopped.
public class ThreatProtectionWindowsServiceTests
{
    private string _root = null!;
    private IContainer _service = null!;
    private ServiceProvider _client = null!;
    private CancellationTokenSource _stop = null!;

    [SetUp]
    public async Task SetUp()
    {
        _root = Directory.CreateTempSubdirectory("tp-runner-").FullName;
        Environment.SetEnvironmentVariable("LORBEREL_SERVICES", Path.Combine(_root, "services.tsv"));
        SandboxAssembliesCache.Initialize(Assembly.GetExecutingAssembly(), Path.Combine(_root, "LorbeRel.exe"));
        var program = ThreatProtectionConfig.GetThreatProtectionAppPath();
        Directory.CreateDirectory(Path.GetDirectoryName(program)!);
        File.WriteAllText(program, $"#!/bin/sh\necho \"$@\" > \"{_root}/args\"\nexec sleep 300\n");
        File.SetUnixFileMode(program, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);

        _stop = new CancellationTokenSource();
        var keys = new SecureKeyStorage(new SameUserProcessTrust());
        var name = $"brarevan\\test\\{Guid.NewGuid():N}\\";
        var builder = new ContainerBuilder();
        builder.Populate(PipeEndpoint.Create(keys, name + "service", name + "app"));
        builder.RegisterModule<AutoFacThreatProtectionModule>();
        builder.AddPacketDivert();
        builder.RegisterType<LocalServiceInstaller>().As<IServiceInstaller>();
        builder.RegisterType<SandboxAssembliesCacheProvider>().As<ISandboxAssembliesCacheProvider>();
        builder.RegisterType<LorbeRelDirectoryDetector>().As<ILorbeRelDirectoryDetector>();
        builder.RegisterInstance(new NoCrashReports()).As<ICrashReporting>();
        _service = builder.Build();
        _client = PipeEndpoint.Create(keys, name + "app", name + "service").BuildServiceProvider();
        await _service.Resolve<PipeHost>().Start(_stop.Token);
        await _client.GetRequiredService<PipeHost>().Start(_stop.Token);
    }

    [TearDown]
    public async Task TearDown()
    {
        await Ask<TpServiceStop>(default);
        _stop.Cancel();
        _service.Dispose();
        Directory.Delete(_root, true);
    }

    [Test]
    public async Task Start_InstallsTheServiceAtTheVersion_AndAfterAStopRepointsItToTheNewVersion()
    {
        Assert.That((await Ask(new TpServiceStart("1.0")))!.Status, Is.EqualTo(ServiceControllerStatus.Running));
        Assert.That(await Args("--version 1.0\n"), Is.True);
        Assert.That((await Ask<TpServiceStop>(default))!.Status, Is.EqualTo(ServiceControllerStatus.Stopped));

        var restarted = await Ask(new TpServiceStart("2.0"));

        Assert.That(restarted!.Status, Is.EqualTo(ServiceControllerStatus.Running));
        Assert.That(await Args("--version 2.0\n"), Is.True);
    }

    [Test]
    public async Task ThreatProtectionLayers_CalledOverThePipe_SwitchTheDriverWhitelist()
    {
        var wfp = _client.GetRequiredService<IPipeDiscovery>().GetCaller<IThreatProtectionWfpGrpc>();
        var divert = _service.Resolve<IPacketDivertManager>();

        Assert.That(await wfp.InvokeFirstOrDefault(c => c.EnableThreatProtectionLayers(), false, CancellationToken.None), Is.True);
        Assert.That(divert.IsThreatProtectionFirewallWhitelistRuleEnabled(), Is.True);
        // The server answers a call without a result before the call has run.
        await wfp.InvokeFirst(c => c.DisableThreatProtectionLayers(), CancellationToken.None);
        Assert.That(divert.IsThreatProtectionFirewallWhitelistRuleEnabled, Is.False.After(5000, 50));
    }

    private Task<ServiceState?> Ask<T>(T query) where T : notnull =>
        _client.GetRequiredService<IQuery>().Query<T, ServiceState>(query, e => e.LastException, new QueryOptions(TimeSpan.FromSeconds(60)));

    /// <summary>
    /// The script writes its command line just after the process starts.
    /// </summary>
    private async Task<bool> Args(string expected)
    {
        var file = Path.Combine(_root, "args");
        for (var i = 0; i < 50 && !(File.Exists(file) && await File.ReadAllTextAsync(file) == expected); i++)
        {
            await Task.Delay(100);
        }

        return File.Exists(file) && await File.ReadAllTextAsync(file) == expected;
    }

    private sealed class NoCrashReports : ICrashReporting
    {
        public Task SendException(Exception exception, bool reuseIdentifier = false, bool useCortex = false) => Task.CompletedTask;
    }
}
