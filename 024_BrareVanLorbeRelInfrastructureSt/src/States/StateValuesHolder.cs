using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Infrastructure.States.Entities;
using System.Collections.Concurrent;
using BrareVan.LorbeRel.Infrastructure.States.Extensions;
using BrareVan.LorbeRel.Infrastructure.States.States.Interfaces;

namespace BrareVan.LorbeRel.Infrastructure.States.States;

/// <summary>
/// Holds every key with the time and PID of its last accepted write. Conflicting writes are settled
/// by timestamp, so later writes win.
/// </summary>
internal sealed class StateValuesHolder(ILogger<StateValuesHolder> logger, IProcessIdProvider processIdProvider) : IStateValuesHolder
{
    private readonly ConcurrentDictionary<string, StateValueTimed> _values = [];
    private readonly ILogger<StateValuesHolder> _logger = logger;
    private readonly IProcessIdProvider _processIdProvider = processIdProvider;

    /// <summary>
    /// State checksum other processes can use to check their states same as "our" state.
    /// Return value silently overflows(!)
    /// </summary>
    public int StatesChecksum => InterestingStates.ChecksumDictionary();

    /// <summary>
    /// Current application process id
    /// </summary>
    public int Pid => _processIdProvider.ProcessId;

    public string[] Keys => [.. InterestingStates.Select(x => x.Key)];

    /// <summary>
    /// Get value of a key by name
    /// </summary>
    public string? Get(string key)
    {
        ArgumentException.ThrowIfNullOrEmpty(key);

        return _values.TryGetValue(key, out StateValueTimed? value) ? value.Value : null;
    }

    public IReadOnlyDictionary<string, string> States => InterestingStates.ToDictionary(kv => kv.Key, kv => kv.Value);

    /// <summary>
    /// Keys with a null or empty value are left out here, which drops them from the checksum,
    /// States and Keys. Sync still carries them. Sorting by key keeps the output stable.
    /// </summary>
    public InterestingKeyValue[] InterestingStates => [.. ValuesArraySafe
        .Where(it => !string.IsNullOrEmpty(it.Value.Value))
        .Select(kv => new InterestingKeyValue(kv.Key, kv.Value.Value, kv.Value.Pid))
        .OrderBy(it => it.Key)];

    public bool ApplyLocalChange(string key, string value, DateTime eventTime, int pid, bool isLocalOrigin = false)
    {
        // On first sight of a key the value is stored whatever its timestamp, with no time
        // comparison.
        if (!_values.TryGetValue(key, out StateValueTimed? currentValue))
        {
            _logger.LogDebug("Set Key: `{key}`: `{value}` (PID: {pid})", key, value, pid);
            var newValue = new StateValueTimed(value, eventTime, pid);
            _values.AddOrUpdate(key, newValue, (_, _) => newValue);
            LogDebugAppStates(pid);
            return true;
        }

        // An equal value is never rewritten, even when it carries a newer timestamp or another
        // PID.
        if (currentValue.Value == value)
        {
            _logger.LogTrace("ApplyLocalChange no update because values are equal: {value}.", value);
            return false;
        }

        // Handle timestamp conflicts
        // M2 can have a change that is happening at the same time
        // Time has the resolution of 100 nanoseconds
        if (isLocalOrigin)
        {
            // Although, it is needed for Local changes to not repeat changes
            // in case of timestamp window collisions. Increase local by a tick,
            // so it can win on next iteration.
            if (eventTime <= currentValue.TimeStamp)
            {
                // A local change at or before the stored time is moved one tick (100 ns) past it.
                // For example, stored time T and local time T becomes T+1, so the local write
                // still wins and later remote events are compared against T+1.
                eventTime = currentValue.TimeStamp.AddTicks(1);
            }
        }
        else if (currentValue.TimeStamp >= eventTime)
        {
            _logger.LogTrace("Event time to replace: {NewEventTime} vs event in collection {CollectionEventTime}", eventTime, currentValue.TimeStamp);
            return false;
        }

        _logger.LogDebug("Updated: `{key}:{value}` (PID: {pid}). Time: {eventTime}", key, value, pid, eventTime);
        var newStateValueTimed = new StateValueTimed(value, eventTime, pid);
        _values.AddOrUpdate(key, newStateValueTimed, (_, _) => newStateValueTimed);
        return true;
    }

    /// <summary>
    /// Snapshot includes empty values and timestamps, so the receiver can apply them with the same
    /// time rules.
    /// </summary>
    public StateValuesSync Sync => new([.. ValuesArraySafe.Select(kv =>
            new KeyValueTimed(kv.Key, kv.Value.Value, kv.Value.TimeStamp, kv.Value.Pid))],
        StatesChecksum,
        Pid);

    /// <summary>
    /// Takes one snapshot copy, so the LINQ queries below do not run against a dictionary that is
    /// changing.
    /// </summary>
    private KeyValuePair<string, StateValueTimed>[] ValuesArraySafe => _values.ToArray();

    /// <summary>
    /// Non-positive PIDs return an empty array rather than matching entries stored with PID 0 or
    /// below.
    /// </summary>
    public string[] GetKeysByPid(int pid) =>
        pid.IsValidPid()
            ? [.. ValuesArraySafe.Where(kv => kv.Value.Pid == pid).Select(kv => kv.Key)]
            : [];

    public void LogDebugAppStates(int pid)
    {
        if (!_logger.IsEnabled(LogLevel.Debug))
        {
            return;
        }

        var state = StateValuesToString(InterestingStates);

        _logger.LogDebug(
            "App State ({hash}|{pid}) Keys: `{stateValues}`",
            StatesChecksum.ToString("X"),
            pid,
            state);
    }

    public override string ToString() =>
        $"App State ({StatesChecksum:X}) Keys: `{StateValuesToString(InterestingStates)}`";

    private static string StateValuesToString(InterestingKeyValue[] interestingKeyValuePairs) =>
        string.Join(';', interestingKeyValuePairs);
}
