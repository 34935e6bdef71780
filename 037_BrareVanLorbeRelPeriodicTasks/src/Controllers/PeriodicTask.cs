/*
 * Runs a caller-supplied action on each tick of the base class timer, and also once when started
 * immediately or triggered manually. Start stores the action and starts the timer. The base class
 * then calls Execute, which invokes the action with the stopping token. With a policy,
 * AfterExecute counts finished periods, asks the policy for the next interval and stops the timer
 * once the maximum count is reached. Reset rewinds that count and starts again.
 */
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.PeriodicTasks.Enums;
using BrareVan.LorbeRel.PeriodicTasks.Interfaces;
using BrareVan.LorbeRel.PeriodicTasks.Models;

namespace BrareVan.LorbeRel.PeriodicTasks.Controllers;

internal class PeriodicTask : BasePeriodicTask
{
    private Func<CancellationToken, Task>? _wrappedAction;
    private Func<PeriodicTaskTriggeredEventArgs, CancellationToken, Task>? _action;
    private readonly PeriodicTaskPolicy? _policy;
    private int _currentDonePeriodsCount;

    public PeriodicTask(
        TimeSpan interval,
        ILogger logger,
        CancellationToken stoppingToken,
        bool oneTimeUse = false)
        : base(interval, logger, stoppingToken, oneTimeUse)
    { }

    public PeriodicTask(
        TimeSpan interval,
        ITimer timer,
        ILogger logger,
        CancellationToken stoppingToken,
        bool oneTimeUse = false)
        : base(interval, timer, logger, stoppingToken, oneTimeUse)
    { }

    /// <summary>
    /// Periods are numbered from 1, so the first interval comes from IntervalProvider(1).
    /// </summary>
    public PeriodicTask(PeriodicTaskPolicy policy, ILogger logger, CancellationToken stoppingToken, bool oneTimeUse = false)
        : base(policy.IntervalProvider(1), logger, stoppingToken, oneTimeUse)
    {
        _policy = policy;
    }

    protected override Task AfterExecute()
    {
        // Incremented before the policy check, so runs are counted even without a policy.
        _currentDonePeriodsCount++;

        if (_policy is null)
        {
            return base.AfterExecute();
        }
        LogExecution("Finished executing periodic task with policy");
        // The next period is the one after those already done. For example, after the first run
        // the count is 1, so the interval becomes IntervalProvider(2).
        Timer.Interval = _policy.IntervalProvider(_currentDonePeriodsCount + 1);

        // If max periods count is set and was reached (or exceeded), stop the task.
        if (_policy?.MaxPeriodsCount is not null && _currentDonePeriodsCount >= _policy.MaxPeriodsCount)
        {
            // For example, with MaxPeriodsCount 3 the timer stops right after the third run
            // finishes.
            Stop();
        }

        return Task.CompletedTask;
    }

    public override void Start(Func<CancellationToken, Task> action, bool startImmediately = false)
    {
        _wrappedAction = action;
        // The caller's delegate is kept so GetTaskName reports it instead of this adapter lambda.
        Start((_, ct) => action(ct), startImmediately);
    }

    public override void Start(
        Func<PeriodicTaskTriggeredEventArgs, CancellationToken, Task> action,
        bool startImmediately = false)
    {
        // If the tasks is already finished and doesn't have any more tries to execute, don't start it.
        if (_policy?.MaxPeriodsCount is <= 0)
        {
            // A limit of zero or less means no run is allowed, so the action is not stored and the
            // timer stays stopped.
            Stop();
            return;
        }

        _action = action;

        Timer.Start();

        // Whether to run task instantly and not wait for the first tick to execute the task.
        if (startImmediately)
        {
            // This runs once in addition to the timer's ticks, and its event args mark it as an
            // instant run.
            RunTask(new PeriodicTaskTriggeredEventArgs(false, true));
        }
    }

    protected override async Task Execute(PeriodicTaskTriggeredEventArgs eventArgs)
    {
        // This throws if a run fires before Start stored an action, such as RunNow called first.
        // The base class catches and logs that error.
        ArgumentNullException.ThrowIfNull(_action, "Cannot execute task");
        await _action(eventArgs, _stoppingToken).ConfigureAwait(false);
    }

    public override void Stop()
    {
        Timer.Stop();
    }

    public override void SetInterval(TimeSpan interval)
    {
        Timer.Interval = interval;
    }

    public override void Reset()
    {
        ArgumentNullException.ThrowIfNull(_action,
            $"Cannot reset a task that task that has not been started: {nameof(_action)}");
        Timer.Stop();
        // Clearing the count makes the policy intervals begin again from period 1.
        _currentDonePeriodsCount = 0;
        if (_policy is not null)
        {
            Timer.Interval = _policy.IntervalProvider(1);
        }

        // This restarts through the two-argument overload without an immediate run, so
        // _wrappedAction and the reported name stay unchanged.
        Start(_action);
    }

    protected override string GetTaskName()
    {
        // The name takes the form "TypeName:MethodName", and the caller's delegate is preferred
        // over the stored action.
        if (_wrappedAction is not null)
        {
            // Target is null for static methods, so the declaring type is used instead.
            return $"{_wrappedAction.Target?.GetType().Name ?? _wrappedAction.Method.DeclaringType?.Name}:{_wrappedAction.Method.Name}";
        }

        if (_action is not null)
        {
            return $"{_action.Target?.GetType().Name ?? _action.Method.DeclaringType?.Name}:{_action.Method.Name}";
        }

        return "[Unknown Task]";
    }
}
