using Autofac;
using BrareVan.LorbeRel.Startup.Autofac;
using BrareVan.LorbeRel.Startup.Executors;
using BrareVan.LorbeRel.Startup.Ordering;
using Microsoft.Extensions.Logging;

namespace BrareVan.LorbeRel.Startup.Tests;

public class StartupStepsTests
{
    public interface IStep { Task Run(); }

    private sealed class OrderedStep(int weight, List<int> runs) : IStep, IOrderedStep
    {
        public int Weight => weight;
        public Task Run() { runs.Add(weight); return Task.CompletedTask; }
    }

    private sealed class FreeStep(List<int> runs) : IStep
    {
        public Task Run() { runs.Add(0); return Task.CompletedTask; }
    }

    private sealed class FailingStep : IStep
    {
        public Task Run() => throw new InvalidOperationException("boom");
    }

    private sealed class ListLogger(List<(LogLevel Level, string Text)> logs) : ILoggerProvider, ILogger
    {
        public ILogger CreateLogger(string categoryName) => this;
        public IDisposable? BeginScope<TState>(TState state) where TState : notnull => null;
        public bool IsEnabled(LogLevel logLevel) => true;
        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception? exception, Func<TState, Exception?, string> formatter)
        {
            lock (logs) logs.Add((logLevel, formatter(state, exception)));
        }
        public void Dispose() { }
    }

    private sealed class CustomExecutor(IEnumerable<IStep> steps, IStepThreadExecutor threads, ILogger<CustomExecutor> logger)
        : StepExecutor<IStep>(steps, threads, logger), IStepExecutor<IStep>
    {
        protected override Task ExecuteStep(IStep step, CancellationToken token) => step.Run();
    }

    private readonly List<(LogLevel Level, string Text)> _logs = [];

    private Task Execute(Action<StartupStepsOptions>? configure, params IStep[] steps)
    {
        var builder = new ContainerBuilder();
        builder.AddStartupSteps(configure).AddStep<IStep>(step => step.Run());
        builder.RegisterInstance(LoggerFactory.Create(b => b.AddProvider(new ListLogger(_logs)))).As<ILoggerFactory>();
        builder.RegisterGeneric(typeof(Logger<>)).As(typeof(ILogger<>));
        foreach (var step in steps)
            builder.RegisterInstance(step).As<IStep>();
        return builder.Build().Resolve<IStepExecutor<IStep>>().Execute();
    }

    [Test]
    public async Task Weighted_steps_run_one_by_one_heaviest_first_then_the_unweighted_ones()
    {
        var runs = new List<int>();

        await Execute(null, new OrderedStep(1, runs), new FreeStep(runs), new OrderedStep(5, runs), new OrderedStep(3, runs));

        Assert.That(runs, Is.EqualTo(new[] { 5, 3, 1, 0 }));
    }

    [Test]
    public async Task A_step_reaching_the_abnormal_time_threshold_is_warned_about()
    {
        await Execute(o => o.DefaultAbnormalTimeThreshold = TimeSpan.Zero, new FreeStep([]));

        Assert.That(_logs, Has.One.Matches<(LogLevel Level, string Text)>(
            l => l.Level == LogLevel.Warning && l.Text.Contains("IStep.FreeStep took longer than expected")));
    }

    [Test]
    public async Task A_registered_custom_executor_runs_the_steps()
    {
        var runs = new List<int>();
        var builder = new ContainerBuilder();
        builder.AddStartupSteps().RegisterStepExecutor<CustomExecutor, IStep>();
        builder.RegisterInstance(LoggerFactory.Create(_ => { })).As<ILoggerFactory>();
        builder.RegisterGeneric(typeof(Logger<>)).As(typeof(ILogger<>));
        builder.RegisterInstance(new FreeStep(runs)).As<IStep>();

        await builder.Build().Resolve<IStepExecutor<IStep>>().Execute();

        Assert.That(runs, Is.EqualTo(new[] { 0 }));
    }

    [Test]
    public void A_failing_step_is_logged_with_its_name_and_rethrown()
    {
        Assert.ThrowsAsync<InvalidOperationException>(() => Execute(null, new FailingStep()));

        Assert.That(_logs, Has.One.Matches<(LogLevel Level, string Text)>(
            l => l.Level == LogLevel.Error && l.Text == "Error while executing FailingStep"));
    }
}
