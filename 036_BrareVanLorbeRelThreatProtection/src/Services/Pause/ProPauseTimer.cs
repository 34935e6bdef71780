/*
 * Counts down a Threat Protection pause in one-second steps and exposes IsActive and TimeLeft as
 * properties that notify bindings when they change. TimerStart sets the remaining time and starts
 * the System.Timers.Timer only when the duration is positive; each tick takes off one second, and
 * the final tick ends the pause and records a resume click in analytics. If the user turns the
 * Threat Protection feature back on during a pause, the countdown stops early without that
 * analytics event.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Timers;
using Caliburn.Micro;
using Microsoft.Extensions.Options;
using JetBrains.Annotations;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using BrareVan.LorbeRel.ThreatProtection.UI.Analytics;
using Timer = System.Timers.Timer;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.Pause;

/// <inheritdoc />
[UsedImplicitly]
internal sealed class ProPauseTimer : PropertyChangedBase, IProPauseTimer
{
    /// <summary>
    /// Serves as both the timer period and the amount taken off per tick, so TimeLeft drops by one
    /// second on each tick.
    /// </summary>
    private static readonly TimeSpan _tickInterval = TimeSpan.FromSeconds(1);

    private readonly Timer _timer;
    /// <summary>
    /// Serializes OnTick, because timer ticks arrive on thread-pool threads and can overlap.
    /// </summary>
    private readonly SemaphoreSlim _semaphore = new(1, 1);
    private readonly IThreatProtectionUserSettingsManager _settingsManager;
    private readonly IThreatProtectionAnalytics _analytics;
    /// <summary>
    /// Read once at construction, so later configuration changes do not change which analytics
    /// names are used.
    /// </summary>
    private readonly bool _protectPillarEnabled;

    private bool _isActive;
    private TimeSpan _timeLeft;

    /// <inheritdoc />
    public ProPauseTimer(
        IThreatProtectionUserSettingsManager settingsManager,
        IThreatProtectionAnalytics analytics,
        IOptionsMonitor<ThreatProtectionFeatureConfig> featureConfig)
    {
        _settingsManager = settingsManager;
        _analytics = analytics;
        // The timer is created stopped; it resets itself after each tick, so it keeps ticking
        // until it is stopped.
        _timer = new Timer(_tickInterval);
        _timer.Elapsed += OnTick;
        _protectPillarEnabled = featureConfig.CurrentValue.ProtectPillarEnabled;

        PropertyChangedEventManager.AddHandler(
            source: _settingsManager,
            handler: OnThreatProtectionFeatureEnabledChanged,
            propertyName: nameof(IThreatProtectionUserSettingsManager.ThreatProtectionFeatureEnabled));
    }

    /// <inheritdoc />
    public bool IsActive
    {
        get => _isActive;
        private set
        {
            // Both setters skip unchanged values, so bindings are notified only of real changes.
            if (_isActive == value)
            {
                return;
            }

            _isActive = value;
            NotifyOfPropertyChange();
        }
    }

    /// <inheritdoc />
    public TimeSpan TimeLeft
    {
        get => _timeLeft;
        private set
        {
            if (_timeLeft == value)
            {
                return;
            }

            _timeLeft = value;
            NotifyOfPropertyChange();
        }
    }

    /// <inheritdoc />
    public void TimerStart(TimeSpan duration)
    {
        TimeLeft = duration;
        // A zero or negative duration leaves the pause inactive, and the timer ends up stopped.
        IsActive = duration > TimeSpan.Zero;
        // Stopping first means a restart begins a fresh one-second period.
        _timer.Stop();

        if (IsActive)
        {
            _timer.Start();
        }
    }

    /// <inheritdoc />
    public void TimerStop()
    {
        _timer.Stop();
        TimeLeft = TimeSpan.Zero;
        IsActive = false;
    }

    internal void OnTick([UsedImplicitly] object? sender, [UsedImplicitly] EventArgs e)
    {
        _semaphore.Wait();
        try
        {
            // A tick that was queued before TimerStop can still arrive; it is dropped here.
            if (!IsActive)
            {
                return;
            }

            // Example: TimerStart(3s) ticks from 3s to 2s, then from 2s to 1s, and the third tick
            // finds 1s ≤ 1s and stops; a 1.5s start stops on the second tick, so fractions of a
            // second round up.
            if (TimeLeft <= _tickInterval)
            {
                TimerStop();
                if (_protectPillarEnabled)
                {
                    _analytics.ButtonClicked("protect_screen", "protect_resume", "app");
                }
                else
                {
                    _analytics.ButtonClicked("tp_main_screen", "tp_resume", "app");
                }
            }
            else
            {
                TimeLeft = TimeLeft.Subtract(_tickInterval);
            }
        }
        finally
        {
            _semaphore.Release();
        }
    }

    private void OnThreatProtectionFeatureEnabledChanged([UsedImplicitly] object? sender, [UsedImplicitly] PropertyChangedEventArgs e)
    {
        // Only turning the feature on stops an active pause; turning it off leaves the countdown
        // running.
        if (_settingsManager.ThreatProtectionFeatureEnabled && IsActive)
        {
            TimerStop();
        }
    }

    /// <inheritdoc />
    public void Dispose()
    {
        PropertyChangedEventManager.RemoveHandler(
            source: _settingsManager,
            handler: OnThreatProtectionFeatureEnabledChanged,
            propertyName: nameof(IThreatProtectionUserSettingsManager.ThreatProtectionFeatureEnabled));
        // Detaches the tick handler before disposing the timer and the semaphore that the handler
        // uses.
        _timer.Elapsed -= OnTick;
        _timer.Dispose();
        _semaphore.Dispose();
    }
}
