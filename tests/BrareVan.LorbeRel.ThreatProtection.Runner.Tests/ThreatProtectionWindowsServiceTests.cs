using System.Reflection;
using System.ServiceProcess;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using BrareVan.Communication.Pipes;
using BrareVan.Communication.Pipes.Client;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.Communication.Pipes.Server;
using BrareVan.Liberation.Configuration;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Events;
using ServiceInstaller.StandIn;

namespace BrareVan.LorbeRel.ThreatProtection.Runner.Tests;

/// <summary>
/// The runner against the service control manager stand-in: the service program is a script here that
/// records its command line and runs until stopped.
/// </summary>
public class ThreatProtectionWindowsServiceTests
{
    private string _root = null!;
    private ThreatProtectionWindowsService _runner = null!;

    [SetUp]
    public void SetUp()
    {
        _root = Directory.CreateTempSubdirectory("tp-runner-").FullName;
        Environment.SetEnvironmentVariable("LORBEREL_SERVICES", Path.Combine(_root, "services.tsv"));
        SandboxAssembliesCache.Initialize(Assembly.GetExecutingAssembly(), Path.Combine(_root, "LorbeRel.exe"));
        var program = ThreatProtectionConfig.GetThreatProtectionAppPath();
        Directory.CreateDirectory(Path.GetDirectoryName(program)!);
        File.WriteAllText(program, $"#!/bin/sh\necho \"$@\" > \"{_root}/args\"\nexec sleep 300\n");
        File.SetUnixFileMode(program, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
        var query = new ServiceCollection().AddLogging().AddPipeDefaultTrust()
            .AddPipes(new PipeServerSettings { ServerNamePublic = new PipePublicName($"brarevan\\test\\{Guid.NewGuid():N}") }, new PipeClientSettings())
            .BuildServiceProvider().GetRequiredService<IQuery>();
        _runner = new ThreatProtectionWindowsService(new LocalServiceInstaller(), new ServiceControl(NullLogger<ServiceControl>.Instance),
            NullLogger<ThreatProtectionWindowsService>.Instance, query);
    }

    [TearDown]
    public async Task TearDown()
    {
        await _runner.StopService(new TpServiceStop());
        _runner.Dispose();
        Directory.Delete(_root, true);
    }

    [Test]
    public async Task Start_InstallsTheServiceAtTheVersion_StartsIt_StopStopsIt()
    {
        var started = await _runner.StartService(new TpServiceStart("1.2.3"));

        Assert.That(started.Status, Is.EqualTo(ServiceControllerStatus.Running));
        Assert.That(await Args("--version 1.2.3\n"), Is.True);
        Assert.That((await _runner.StopService(new TpServiceStop())).Status, Is.EqualTo(ServiceControllerStatus.Stopped));
    }

    [Test]
    public async Task Start_OfAnInstalledStoppedService_RepointsItToTheNewVersion()
    {
        await _runner.StartService(new TpServiceStart("1.0"));
        await _runner.StopService(new TpServiceStop());

        var restarted = await _runner.StartService(new TpServiceStart("2.0"));

        Assert.That(restarted.Status, Is.EqualTo(ServiceControllerStatus.Running));
        Assert.That(await Args("--version 2.0\n"), Is.True);
    }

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
}
