using Microsoft.Extensions.DependencyInjection;
using BrareVan.Liberation.Configuration;
using BrareVan.LorbeRel.Connection.TalbeZo.Configuration;
using BrareVan.TalbeZo.API.Wrapper;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Service.Contracts.Models.Settings;
using LorbeRel.Service.HealthCheck;
using ServiceInstaller.StandIn;

namespace BrareVan.LorbeRel.Connection.TalbeZo.Tests;

public class TalbeZoServiceControllerTests
{
    private string _table = null!;

    [SetUp]
    public void SetUp()
    {
        var folder = Directory.CreateTempSubdirectory().FullName;
        _table = Path.Combine(folder, "services.tsv");
        Environment.SetEnvironmentVariable("LORBEREL_SERVICES", _table);
        SandboxAssembliesCache.Initialize(typeof(TalbeZoServiceControllerTests).Assembly, Path.Combine(folder, "lorberel.exe"));
    }

    [Test]
    public async Task StartupRepointsServiceAndStartStopAreIdempotent()
    {
        File.WriteAllLines(_table, ["talbezo\told.exe"]);
        var (provider, wrapper) = Build(enabled: true);
        var controller = provider.GetRequiredService<ITalbeZoServiceController>();

        await provider.GetRequiredService<IBeforeStartup>().OnBeforeStartup();
        controller.IdempotentStart();
        controller.IdempotentStart();
        Assert.That(wrapper.isStarted(), Is.True);
        controller.IdempotentStop();
        controller.IdempotentStop();

        Assert.That(wrapper.isStarted(), Is.False);
        var exe = Path.Combine(Path.GetDirectoryName(_table)!, "TalbeZo", "talbezo.exe");
        Assert.That(File.ReadAllText(_table).Trim(), Is.EqualTo($"talbezo\t\"{exe}\" --version 1.3.3.0"));
    }

    // A disabled feature or a service that is not installed (setup fails) keeps TalbeZo from starting.
    [TestCase(false, true)]
    [TestCase(true, false)]
    public void StartIsSkipped(bool enabled, bool installed)
    {
        if (installed)
            File.WriteAllLines(_table, ["talbezo\told.exe"]);
        var (provider, wrapper) = Build(enabled);

        provider.GetRequiredService<ITalbeZoServiceController>().IdempotentStart();

        Assert.That(wrapper.isStarted(), Is.False);
    }

    private static (ServiceProvider, ITalbeZoWrapper) Build(bool enabled)
    {
        var provider = new ServiceCollection()
            .AddLogging()
            .Configure<ConnectionFeatureConfig>(config => config.IsTalbeZoEnabled = enabled)
            .AddSingleton<IServiceInstaller, LocalServiceInstaller>()
            .AddSingleton<ISandboxAssembliesCacheProvider, SandboxAssembliesCacheProvider>()
            .AddTalbeZoModule()
            .BuildServiceProvider();
        return (provider, provider.GetRequiredService<ITalbeZoWrapper>());
    }
}
