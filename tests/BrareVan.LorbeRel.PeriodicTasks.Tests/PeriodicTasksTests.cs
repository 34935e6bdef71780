using BrareVan.LorbeRel.PeriodicTasks.Extensions;
using BrareVan.LorbeRel.PeriodicTasks.Interfaces;
using Microsoft.Extensions.DependencyInjection;

namespace BrareVan.LorbeRel.PeriodicTasks.Tests;

public class PeriodicTasksTests
{
    private static ServiceProvider Provider(string dir) =>
        new ServiceCollection().AddLogging().AddPeriodicTasks(dir).BuildServiceProvider();

    [Test]
    public async Task TaskRunsPausesAndResumes()
    {
        using var provider = Provider(Directory.CreateTempSubdirectory().FullName);
        using var task = provider.GetRequiredService<IPeriodicTaskFactory>().CreateWithPause(TimeSpan.FromMilliseconds(30));
        var runs = 0;
        task.Start(_ => { Interlocked.Increment(ref runs); return Task.CompletedTask; });

        await Until(() => runs >= 2);
        task.PauseFor(TimeSpan.FromMilliseconds(600));
        await Task.Delay(60);
        var paused = runs;
        await Task.Delay(300);
        Assert.That(runs, Is.EqualTo(paused));
        Assert.That(task.IsRunning, Is.False);
        await Until(() => runs > paused);
    }

    [Test]
    public async Task PersistedTaskKeepsLastRunAcrossRestarts()
    {
        var dir = Directory.CreateTempSubdirectory().FullName;
        var id = Guid.NewGuid();
        var runs = 0;
        Func<CancellationToken, Task> action = _ => { Interlocked.Increment(ref runs); return Task.CompletedTask; };
        foreach (var restart in new[] { 1, 2 })
        {
            using var provider = Provider(dir);
            var factory = provider.GetRequiredService<IPeriodicTaskFactory>();
            using var task = factory.CreatePersistedPeriodicTask(id, factory.Create(TimeSpan.FromMilliseconds(30)), TimeSpan.FromHours(1));
            task.Start(action, startImmediately: true);
            await Task.Delay(300);
            Assert.That(runs, Is.EqualTo(1), $"start {restart}");
        }

        Assert.That(File.ReadAllText(Path.Combine(dir, "periodic-task-times.json")), Does.Contain(id.ToString()));
    }

    private static int _staticRuns;

    private static Task StaticRun(CancellationToken ct)
    {
        Interlocked.Increment(ref _staticRuns);
        return Task.CompletedTask;
    }

    [Test]
    public async Task TaskRunsStaticMethodAction()
    {
        using var provider = Provider(Directory.CreateTempSubdirectory().FullName);
        using var task = provider.GetRequiredService<IPeriodicTaskFactory>().Create(TimeSpan.FromHours(1));
        var before = _staticRuns;
        task.Start(StaticRun, startImmediately: true);

        await Until(() => _staticRuns > before);
    }

    [Test]
    public async Task PersistedTaskRunsStaticMethodAction()
    {
        using var provider = Provider(Directory.CreateTempSubdirectory().FullName);
        var factory = provider.GetRequiredService<IPeriodicTaskFactory>();
        using var task = factory.CreatePersistedPeriodicTask(Guid.NewGuid(), factory.Create(TimeSpan.FromMilliseconds(30)), TimeSpan.FromHours(1));
        var before = _staticRuns;
        task.Start(StaticRun, startImmediately: true);

        await Until(() => _staticRuns > before);
    }

    [Test]
    public async Task PersistedTaskStartedImmediately_RunsADueJobWithoutWaitingForTheInnerTick()
    {
        using var provider = Provider(Directory.CreateTempSubdirectory().FullName);
        var factory = provider.GetRequiredService<IPeriodicTaskFactory>();
        using var task = factory.CreatePersistedPeriodicTask(Guid.NewGuid(), factory.Create(TimeSpan.FromHours(1)), TimeSpan.FromHours(1));
        var runs = 0;
        task.Start(_ => { Interlocked.Increment(ref runs); return Task.CompletedTask; }, startImmediately: true);

        await Until(() => runs == 1);
    }

    private static async Task Until(Func<bool> condition)
    {
        for (var i = 0; i < 200 && !condition(); i++) await Task.Delay(20);
        Assert.That(condition(), Is.True);
    }
}
