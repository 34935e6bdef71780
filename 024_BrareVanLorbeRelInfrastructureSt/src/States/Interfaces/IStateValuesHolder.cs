using System;
using System.Collections.Generic;
using BrareVan.LorbeRel.Infrastructure.States.Entities;

namespace BrareVan.LorbeRel.Infrastructure.States.States.Interfaces;

/// <summary>
/// Holds the states together with per-key timestamps and owning process IDs. StatesChecksum
/// summarises all values so peers can compare them cheaply.
/// </summary>
internal interface IStateValuesHolder
{
    /// <summary>
    /// Checksum of all states
    /// </summary>
    int StatesChecksum { get; }

    /// <summary>
    /// Process id, to which this registry belongs
    /// </summary>
    int Pid { get; }

    /// <summary>
    /// Gets all the state keys stored in the states registry held by this object.
    /// </summary>
    string[] Keys { get; }

    /// <summary>
    /// Retrieves a state value
    /// </summary>
    /// <param name="key">Key name of state value to search for</param>
    /// <returns>State value as string or <c>null</c> if no state was found</returns>
    string? Get(string key);

    /// <summary>
    /// Gets a read-only dictionary of all state values.
    /// </summary>
    IReadOnlyDictionary<string, string> States { get; }

    /// <summary>
    /// Gets all key names in the previous app process.
    /// Can be used if/when the app process has crashed and the state needs clearing.
    /// </summary>
    /// <param name="pid">Process ID of the previous app instance</param>
    /// <returns>A list of key names</returns>
    string[] GetKeysByPid(int pid);

    /// <summary>
    /// Applies a local state change, assigning the <paramref name="value"/> to the <paramref name="key"/>.
    /// Invokes the <see cref="StateRegistryPipesFrontEnd.OnStateChanged"/> event on success (unless the value stays the same).
    /// </summary>
    /// <param name="key"><c>string</c> key of a state to be changed</param>
    /// <param name="value"><c>string</c> value to be applied to the <paramref name="key"/></param>
    /// <param name="eventTime">Time at which the event occured</param>
    /// <param name="pid">Which process ID has triggered the event</param>
    /// <param name="isLocalOrigin">
    /// Whether the change originated from this process (<c>true</c>).
    /// If <c>false</c>, the change originated from another process.
    /// </param>
    /// <returns>Whether state value was changed</returns>
    bool ApplyLocalChange(string key, string value, DateTime eventTime, int pid, bool isLocalOrigin = false);

    /// <summary>
    /// This structure if is sent to other processes when we need to sync states
    /// </summary>
    StateValuesSync Sync { get; }

    /// <summary>
    /// Logs all states in the current registry for debugging.
    /// </summary>
    /// <param name="pid">Process ID to log states for</param>
    void LogDebugAppStates(int pid);
}
