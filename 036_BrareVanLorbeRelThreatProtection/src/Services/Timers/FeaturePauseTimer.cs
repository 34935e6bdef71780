using System;
using System.Threading;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Actions;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Strategy;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.Timers;

/// <summary>
/// Runs while a feature group is paused; when the pause ends the group is turned back on as the
/// user's settings say.
/// </summary>
internal abstract class FeaturePauseTimer(IThreatProtectionStateMachine stateMachine, IThreatProtectionStateMachineAction action) : IDisposable
{
    private Timer? _timer;

    protected IThreatProtectionStateMachine StateMachine { get; } = stateMachine;

    protected abstract TimeSpan Duration { get; }

    public bool IsRunning => _timer is not null;

    public void Start()
    {
        Interlocked.Exchange(ref _timer, new Timer(_ => Elapsed(), null, Duration, Timeout.InfiniteTimeSpan))?.Dispose();
    }

    public void Stop() => Interlocked.Exchange(ref _timer, null)?.Dispose();

    public void Dispose() => Stop();

    private void Elapsed()
    {
        Stop();
        _ = StateMachine.ExecuteStateChange(action, ExecuteAction.StartByUserSettings, ThreatProtectionFeatureTrigger.Auto);
    }
}
