/*
 * Holds this process's shared key/value states and keeps them in step with peer processes. Local
 * writes go through SetInternal, which applies the change to the values holder, runs the key's
 * handlers and publishes a StateChanged event carrying the resulting checksum. Incoming events
 * reach the IPipeStateCallback methods because the constructor registers this instance with the
 * front-end. They are applied the same way but not republished. After each incoming change or
 * sync, the local checksum is compared with the sender's, and a mismatch asks the resync coalescer
 * for a snapshot.
 */
using BrareVan.LorbeRel.Infrastructure.States.Entities;
using BrareVan.LorbeRel.Infrastructure.States.Extensions;
using BrareVan.LorbeRel.Infrastructure.States.States.Events;
using BrareVan.LorbeRel.Infrastructure.States.States.Interfaces;

namespace BrareVan.LorbeRel.Infrastructure.States.States;
internal class StateRegistry : IStateRegistry, IStateRegistryInternal, IPipeStateCallback
{
    internal readonly IStateRegistryPipesFrontEnd PipesFrontEnd;
    private readonly IStateValuesHolder _stateValuesHolder;
    private readonly ILogger<StateRegistry> _logger;
    private readonly IResyncCoalescer _resyncCoalescer;
    public int StatesChecksum => _stateValuesHolder.StatesChecksum;

    public override string ToString()
    {
        return _stateValuesHolder.ToString() ?? string.Empty;
    }

    /// <summary>
    /// Handlers registered through Subscribe, run with the key of each change that the values
    /// holder reports as applied.
    /// </summary>
    private readonly EventHandlers _eventHandlers = new();


    public StateRegistry(
        IStateRegistryPipesFrontEnd pipesFrontEnd,
        IStateValuesHolder stateValuesHolder,
        ILogger<StateRegistry> logger,
        IResyncCoalescer resyncCoalescer)
    {
        PipesFrontEnd = pipesFrontEnd;
        _stateValuesHolder = stateValuesHolder;
        _logger = logger;
        _resyncCoalescer = resyncCoalescer;
        // Without this registration, incoming pipe events never reach OnStateChanged or
        // OnStateValuesSync, because the front-end skips them while no instance is set.
        PipesFrontEnd.SetInstanceToNotify(this);
    }

    //The prefix parameter represents the beginning portion of the keys that should be cleared from the _states dictionary.
    //Keys in the format 'prefix.', 'prefix.suffix1', or 'prefix.suffix1.suffix2' will be cleared.
    //For example, if the prefix is 'car', it will clear keys such as 'car.', 'car.wheels', or 'car.engine.oil'.
    public void Clear(string prefix)
    {
        if (_logger.IsEnabled(LogLevel.Debug)) { _logger.LogDebug("Clearing prefix: {prefix}|{pid}", prefix, _stateValuesHolder.Pid); }
        // The dot is appended so that prefix 'car' matches 'car.wheels' but not 'carpet.color'.
        string fullPrefix = prefix + ".";
        // Keys are copied into an array first, since each ClearKey changes the holder's contents.
        var keysToRemove = _stateValuesHolder.Keys
            .Where(it => it.StartsWith(fullPrefix))
            .ToArray();

        foreach (var key in keysToRemove)
        {
            _logger.LogDebug("Cleared key: {key}", key);
            ClearKey(key);
        }
        LogDebugAllStates();
    }

    public IStateRegistry Subscribe(string key, Func<string, Task> handler)
    {
        _eventHandlers.Subscribe(key, handler, _logger);
        return this;
    }

    public IStateRegistry Unsubscribe(string key, Func<string, Task> handler)
    {
        _eventHandlers.Unsubscribe(key, handler);
        return this;
    }

    public IReadOnlyDictionary<string, string> States => _stateValuesHolder.States;


    public void ClearStatesByPid(int targetPid)
    {
        _logger.LogDebug("Clearing all keys of pid: {pid}", targetPid);
        foreach (var key in _stateValuesHolder.GetKeysByPid(targetPid))
        {
            _logger.LogDebug("Cleared key: {key}", key);
            ClearKey(key);
        }

        LogDebugAllStates();
    }

    public string Get(string key)
    {
        return _stateValuesHolder.Get(key);
    }

    public void Set(string key, string objectValue, bool useKey = true)
    {
        // With useKey false the pid check is skipped, and the write still goes out under the
        // holder's pid.
        if (useKey && !_stateValuesHolder.Pid.IsValidPid())
        {
            _logger.LogDebug("Trying to set a key locally but the process is not valid: {key}: {objectValue}", key, objectValue);
            throw new InvalidOperationException("Trying to set a key locally but the process is not valid.");
        }

        _logger.LogDebug("Application requests to change: {pid}|{key}: {objectValue}", _stateValuesHolder.Pid, key, objectValue);
        SetInternal(key, objectValue, _stateValuesHolder.Pid);
    }

    public int OwnerPid => _stateValuesHolder.Pid;

    public string this[string key]
    {
        get => Get(key);
        set => Set(key, value, true);
    }

    private void ClearKey(string key)
    {
        // Clearing is a write of an empty value with pid 0, so it is applied, handled and
        // published like any other change.
        SetInternal(key, string.Empty, 0);
    }

    private void SetInternal(string key, string objectValue, int pid)
    {
        // Every key needs a dot, the convention Clear relies on; for example, 'car' throws and
        // 'car.speed' is accepted.
        if (!key.Contains('.'))
        {
            throw new ArgumentException($"Key `{key} must contain at least one dot to specify a prefix.", nameof(key));
        }

        DateTime timestamp = DateTime.UtcNow;

        // A pid of -1 stands for the owning process and is replaced by the holder's pid.
        if (pid == -1)
        {
            pid = _stateValuesHolder.Pid;
        }

        // The final true marks the change as local. When the holder reports no change, nothing is
        // logged, handled or published.
        if (!_stateValuesHolder.ApplyLocalChange(key, objectValue, timestamp, pid, true))
        {
            return;
        }

        // The checksum is read after the change is applied, so peers can compare it with their own
        // once they apply the same event.
        var hash = StatesChecksum;
        if (_logger.IsEnabled(LogLevel.Debug)) { _logger.LogDebug("Set `{pid}|{key}:{value}` Hash: {checksum:X}", pid, key, objectValue, hash); }
        LogDebugAllStates();
        var featureStateChanged = new StateChanged(key, objectValue, timestamp, pid, hash);
        _eventHandlers.InvokeChange(key);
        PipesFrontEnd.SetState(featureStateChanged);
    }

    public async Task OnStateChanged(StateChanged stateChanged)
    {
        if (_logger.IsEnabled(LogLevel.Debug))
        {
            _logger.LogDebug("Pipes Change Event (Hash: {checksum:X}): ({pid}|{key}:{value})",
                stateChanged.Checksum, stateChanged.Pid, stateChanged.Key, stateChanged.Value);
        }

        LogDebugAllStates();

        // Remote changes pass false as the local flag. Handlers run only when the holder reports a
        // change, and nothing is republished.
        if (_stateValuesHolder.ApplyLocalChange(
            stateChanged.Key,
            stateChanged.Value,
            stateChanged.TimeStamp,
            stateChanged.Pid,
            false))
        {
            _eventHandlers.InvokeChange(stateChanged.Key);
        }
        else
        {
            _logger.LogDebug("No changes needed for key {key}.", stateChanged.Key);
        }

        // The comparison runs even when the change was rejected. Equal hashes end the handling,
        // while different ones ask the coalescer to resync the sending pid with the hash it
        // reported.
        if (StatesChecksum == stateChanged.Checksum)
        {
            return;
        }

        _logger.LogDebug("Checksum hash mismatch detected. Resyncing state. Event hash: {oldChecksum:X} Local hash: {newChecksum:X}", stateChanged.Checksum, StatesChecksum);
        LogDebugAllStates();
        await _resyncCoalescer.RequestResync(stateChanged.Pid, stateChanged.Checksum).ConfigureAwait(false);
    }

    public async Task OnStateValuesSync(StateValuesSync valuesSync)
    {
        _logger.LogDebug("Pipes Sync Event (Hash: {syncEventHash:X}) Actual checksum: {actualHash:X}", valuesSync.Checksum, _stateValuesHolder.StatesChecksum);
        LogDebugAllStates();
        // Each snapshot entry follows the same apply rules as a single change, and only applied
        // entries run handlers.
        foreach (KeyValueTimed kvp in valuesSync.Values)
        {
            if (!_stateValuesHolder.ApplyLocalChange(kvp.Key, kvp.Value, kvp.TimeStamp, kvp.Pid, false))
            {
                continue;
            }

            _logger.LogDebug("Actual Change happened: `{key}:{value}` Time: {timeStamp}", kvp.Key, kvp.Value, kvp.TimeStamp);
            LogDebugAllStates();
            _eventHandlers.InvokeChange(kvp.Key);
        }

        // Even if nothing changed
        if (valuesSync.Checksum == StatesChecksum)
        {
            _logger.LogDebug("No changes needed. Exiting OnStateValuesSync.");
            LogDebugAllStates();
            return;
        }

        _logger.LogDebug("Checksum mismatch detected. Resyncing state.");
        // A mismatch that remains after the whole snapshot is applied is reported with the sync's
        // pid and checksum.
        await _resyncCoalescer.RequestResync(valuesSync.Pid, valuesSync.Checksum).ConfigureAwait(false);
    }

    internal void LogDebugAllStates()
    {
        _stateValuesHolder.LogDebugAppStates(_stateValuesHolder.Pid);
    }
}
