/*
 * Keeps action JSON strings in memory, keyed by GUID. Every read and write takes the same lock, so
 * concurrent callers can share one instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LorbeRel.Service.Actions;

public class ActionsManager
{
    private readonly object _instanceLock = new();

    private readonly Dictionary<Guid, string> _failedActions = new();

    public void UpsertAction(string actionJson, in Guid actionGuid)
    {
        lock (_instanceLock)
        {
            // The indexer adds a new GUID or overwrites the JSON already stored for it, so
            // repeated upserts leave one entry.
            _failedActions[actionGuid] = actionJson;
        }
    }

    public string[] GetActions()
    {
        lock (_instanceLock)
        {
            // Copies the values inside the lock, so the caller gets a snapshot that later changes
            // do not touch; the order is not defined.
            return _failedActions.Values.ToArray();
        }
    }

    public void RemoveAction(in Guid actionGuid)
    {
        lock (_instanceLock)
        {
            // Removing a GUID that is not stored does nothing.
            _failedActions.Remove(actionGuid);
        }
    }
}
