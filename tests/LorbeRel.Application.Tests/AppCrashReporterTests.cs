using BrareVan.Communication.Pipes;
using BrareVan.Communication.Pipes.PubSub;
using LorbeRel.Application.Services.CrashReporting;
using LorbeRel.Core.Interfaces;

namespace LorbeRel.Application.Tests;

public class AppCrashReporterTests
{
    [Test]
    public async Task ServiceLogsKeepTheNewestPartAndAreEmptyWhenTheServiceDoesNotAnswer()
    {
        var logs = new string('a', 10) + new string('b', 30000);
        var info = await new AppCrashReporter(new Queries(logs), new Process()).GetAdditionalInfo();
        var silent = await new AppCrashReporter(new Queries(null), new Process()).GetAdditionalInfo();

        Assert.That(info["LogsFromService"], Is.EqualTo(new string('b', 30000)));
        Assert.That(info["RAM usage"], Is.EqualTo(42L));
        Assert.That(silent["LogsFromService"], Is.Empty);
    }

    private sealed class Queries(string? logs) : IQuerySource
    {
        public Task<T> Query<T>(IQueryRequest<T> request, CancellationToken ct) => throw new NotSupportedException();

        public Task<R> Query<T, R>(T request, Func<PipeError, Exception> toException, CancellationToken ct) =>
            logs is null ? throw new InvalidOperationException("no service") : Task.FromResult((R)(object)logs);
    }

    private sealed class Process : IProcessInformationService
    {
        public Task<int> GetCurrentProcessCpuUsagePercentage() => Task.FromResult(0);
        public Task<int> GetCurrentProcessPrivateMemoryMB() => Task.FromResult(0);
        public Task<long> GetRamUsageWithCurrentProcess() => Task.FromResult(42L);
    }
}
