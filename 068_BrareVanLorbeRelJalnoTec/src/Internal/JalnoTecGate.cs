/*
 * Holds the state that decides whether encrypted DNS may be used. IsOpen is true only while the
 * gate is not latched and the current time has reached the breaker's reopen time. Transport
 * failures are counted until the configured threshold, which pushes the reopen time forward by the
 * cooldown, and a success clears that count. RecordPanic and LatchPermanently both go through
 * TryLatchLocked, so the latch flips once and only the first transition is logged. Every field is
 * read and written under one lock, while logging and reporting run after the lock is released.
 */
namespace BrareVan.LorbeRel.JalnoTec.Internal;

using System;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.JalnoTec.Audit;
using BrareVan.LorbeRel.JalnoTec.Configuration;

/// <summary>
/// Decides whether an encrypted DNS request may proceed.
/// </summary>
/// A consecutive transport failure counter opens a time-limited breaker and panic reports latch encrypted DNS off for
/// the lifetime of this gate.
[System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "ConvertToPrimaryConstructor")]
internal sealed partial class JalnoTecGate : IJalnoTecGate
{
    /// <summary>
    /// The first RecordPanic call leaves the gate usable and the second latches it.
    /// </summary>
    private const int PanicsToLatch = 2;

    private readonly IOptionsMonitor<EncryptedDnsConfig> _config;
    private readonly IEncryptedDnsReporter _reporter;
    private readonly TimeProvider _timeProvider;
    private readonly ILogger<JalnoTecGate> _logger;
    private readonly object _lock;
    private bool _latched;
    private int _panicCount;
    private int _consecutiveTransportFailures;
    private DateTimeOffset _breakerOpenUntil;

    public JalnoTecGate(
        IOptionsMonitor<EncryptedDnsConfig> config,
        IEncryptedDnsReporter reporter,
        TimeProvider timeProvider,
        ILogger<JalnoTecGate> logger)
    {
        _config = config;
        _reporter = reporter;
        _timeProvider = timeProvider;
        _logger = logger;
        _lock = new object();
        // MinValue makes IsOpen true from construction until the first trip.
        _breakerOpenUntil = DateTimeOffset.MinValue;
    }

    public bool IsOpen
    {
        get
        {
            lock (_lock)
            {
                // After a trip at 12:00 with a 30 second cooldown, this stays false until
                // 12:00:30, and stays false forever once latched.
                return !_latched && _timeProvider.GetUtcNow() >= _breakerOpenUntil;
            }
        }
    }

    public void RecordTransportFailure()
    {
        EncryptedDnsConfig config = _config.CurrentValue;
        // The options are read on each call, so a changed cooldown or threshold applies to the
        // next failure.
        TimeSpan breakerCooldown = config.BreakerCooldown.ToPositive();

        bool tripped;
        lock (_lock)
        {
            _consecutiveTransportFailures++;
            // With a threshold of 3, the third consecutive failure trips, and resetting the count
            // means another three failures are needed for the next trip. A threshold of zero or
            // below trips on every failure.
            tripped = _consecutiveTransportFailures >= config.BreakerFailureThreshold;
            if (tripped)
            {
                _consecutiveTransportFailures = 0;
                // Each trip sets the reopen time from now rather than adding to an earlier one.
                _breakerOpenUntil = _timeProvider.GetUtcNow() + breakerCooldown;
            }
        }

        if (tripped)
        {
            LogBreakerTripped(breakerCooldown);
            _reporter.ReportBreakerTripped();
        }
    }

    public void RecordSuccess()
    {
        lock (_lock)
        {
            // Only the failure streak is cleared, so an active cooldown or a latch is not undone.
            _consecutiveTransportFailures = 0;
        }
    }

    public void RecordPanic()
    {
        bool latched;
        int panicCount;
        lock (_lock)
        {
            // The panic count is never reset, so later panics reach TryLatchLocked again but
            // return false and log nothing.
            panicCount = ++_panicCount;
            latched = panicCount >= PanicsToLatch && TryLatchLocked();
        }

        if (latched)
        {
            LogLatched($"{panicCount} native panics");
        }
    }

    public void LatchPermanently(string reason)
    {
        bool latched;
        lock (_lock)
        {
            // Latches regardless of the panic count.
            latched = TryLatchLocked();
        }

        if (latched)
        {
            LogLatched(reason);
        }
    }

    /// <returns>True when this call performed the transition and the caller should log it.</returns>
    private bool TryLatchLocked()
    {
        // Callers hold _lock when calling this, which keeps the check and the set atomic.
        if (_latched)
        {
            return false;
        }

        _latched = true;
        return true;
    }

    [LoggerMessage(
        EventId = 1958220843,
        Level = LogLevel.Warning,
        Message = "Encrypted DNS breaker tripped, routing classic for {Cooldown}")]
    private partial void LogBreakerTripped(TimeSpan cooldown);

    [LoggerMessage(
        EventId = 1208057512,
        Level = LogLevel.Error,
        Message = "Encrypted DNS path permanently disabled for this session: {Reason}")]
    private partial void LogLatched(string reason);
}
