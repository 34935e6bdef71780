using System.Net;
using Autofac;
using Autofac.Extensions.DependencyInjection;
using BrareVan.LorbeRel.FendaTo.Configuration;
using BrareVan.LorbeRel.FendaTo.Extensions;
using BrareVan.LorbeRel.FendaTo.FendaToWorker;
using BrareVan.LorbeRel.Infrastructure.Dns;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Service.Contracts.Models.Settings.Analytics;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace BrareVan.LorbeRel.FendaTo.Tests;

public class FendaToModuleTests
{
    private sealed class TempAnalyticsSettings(string folder) : IAnalyticsServiceSettingsProvider
    {
        public bool IsProd => false;
        public string AnalyticsServiceDatabasePath => Path.Combine(folder, "LorbeRel.db");
        public string AnalyticsFolderPath => folder;
        public string Fingerprint => "test";
    }

    private sealed class NoDns : IDnsQueryExecutor
    {
        public Task<IReadOnlyCollection<IPAddress>> ResolveAsync(string host, CancellationToken token) =>
            Task.FromResult<IReadOnlyCollection<IPAddress>>([]);
    }

    [Test]
    public async Task The_analytics_worker_starts_before_service_startup_and_stops_before_its_shutdown()
    {
        var folder = Directory.CreateTempSubdirectory().FullName;
        var services = new ServiceCollection()
            .AddLogging()
            .AddFendaTo(new ConfigurationBuilder().Build())
            .Configure<LorbeRelFeatureConfig>(c => c.FendatoWorkerEnabled = true)
            .AddSingleton(TimeProvider.System);
        var builder = new ContainerBuilder();
        builder.Populate(services);
        builder.RegisterModule<FendaToModule>();
        builder.RegisterInstance(new TempAnalyticsSettings(folder)).As<IAnalyticsServiceSettingsProvider>();
        builder.RegisterInstance(new NoDns()).As<IDnsQueryExecutor>();
        using var container = builder.Build();

        foreach (var step in container.Resolve<IEnumerable<IBeforeStartup>>())
            await step.OnBeforeStartup();
        Assert.That(StandInWorker.IsRunning, Is.True);
        Assert.That(StandInWorker.DbPath, Is.EqualTo(Path.Combine(folder, "LorbeRel.db")));

        foreach (var step in container.Resolve<IEnumerable<IBeforeShutdown>>())
            await step.OnBeforeShutdown(CancellationToken.None);
        Assert.That(StandInWorker.IsRunning, Is.False);
    }
}
