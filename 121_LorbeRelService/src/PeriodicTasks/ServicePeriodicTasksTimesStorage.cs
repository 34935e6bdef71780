/*
 * Adapts the periodic task scheduler's times storage onto the service settings manager, which
 * keeps a map from task id to time. Single-entry updates read the whole map, copy it, change one
 * entry and write the full map back.
 */
using System;
using System.Collections.Generic;
using BrareVan.LorbeRel.PeriodicTasks.Interfaces;
using LorbeRel.Service.Contracts.Interfaces.Settings;

namespace LorbeRel.Service.PeriodicTasks;

public class ServicePeriodicTasksTimesStorage : ITimesStorage
{
    private readonly ISettingsManager _settings;

    public ServicePeriodicTasksTimesStorage(ISettingsManager settings)
    {
        _settings = settings;
    }

    public IDictionary<Guid, DateTime> GetPeriodicTasksTimes()
    {
        return _settings.GetPeriodicTasksTimes();
    }

    public void SetPeriodicTasksTimes(IDictionary<Guid, DateTime> times)
    {
        _settings.SetPeriodicTasksTimes(times);
    }

    public void UpdateTime(Guid timeId, DateTime time)
    {
        // Copying into a new dictionary leaves the settings' returned instance untouched. The
        // indexer adds a new id or overwrites an existing one.
        var times = new Dictionary<Guid, DateTime>(GetPeriodicTasksTimes()) { [timeId] = time };
        SetPeriodicTasksTimes(times);
    }
}
