using Autofac;
using Autofac.Extensions.DependencyInjection;
using BrareVan.Communication.Pipes;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.LorbeRel.PeriodicTasks.Extensions;
using BrareVan.LorbeRel.Startup.Autofac;
using BrareVan.LorbeRel.Startup.Ordering;
using LorbeRel.Application.Services.Service;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Contracts.Models.Resiliency;
using LorbeRel.Core.Interfaces.Resiliency;
using Microsoft.Extensions.DependencyInjection;

namespace LorbeRel.Application.Tests;

public class ServiceStatusWatcherTests
{
    [Test]
    public async Task OnceTheServiceAnswersReady_ItsStatusHandlersRunInTheirStepOrder_ToldItStarted()
    {
        var runs = new List<string>();
        var builder = new ContainerBuilder();
        builder.Populate(new ServiceCollection().AddLogging().AddPeriodicTasks(Directory.CreateTempSubdirectory().FullName)
            .AddSingleton<IQuerySource, ReadyService>().AddSingleton<IServiceHealthChecker, ServiceHealthChecker>()
            .AddSingleton<IAfterInit, ServiceStatusWatcher>()
            .AddSingleton<IOnServiceStatusChange>(new Handler("meshnet", 110, runs)).AddSingleton<IOnServiceStatusChange>(new Handler("vpn", 140, runs)));
        // As the app's composition joins them.
        builder.AddStartupSteps().AddStep<IOnServiceStatusChange, ServiceStatusChangedArguments>((h, status, ct) => h.OnServiceStatusChanged(status, ct));
        await using var app = builder.Build();

        await app.Resolve<IAfterInit>().OnAfterInit();

        Assert.That(() => runs.ToArray(), Is.EqualTo(new[] { "vpn Started", "meshnet Started" }).After(5000, 50));
        Assert.That(app.Resolve<IServiceHealthChecker>().IsServiceReady, Is.True);
    }

    private sealed class Handler(string name, int weight, List<string> runs) : IOnServiceStatusChange, IOrderedStep
    {
        public int Weight => weight;

        public Task OnServiceStatusChanged(ServiceStatusChangedArguments status, CancellationToken ct)
        {
            lock (runs) runs.Add($"{name} {status.Status}");
            return Task.CompletedTask;
        }
    }

    // The VPN service answering its readiness query.
    private sealed class ReadyService : IQuerySource
    {
        public Task<T> Query<T>(IQueryRequest<T> request, CancellationToken ct) => throw new NotSupportedException();

        public Task<R> Query<T, R>(T request, Func<PipeError, Exception> toException, CancellationToken ct) => Task.FromResult((R)(object)true);
    }
}
