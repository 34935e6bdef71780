/*
 * Renumbers the legacy periodic-task time entries into the PeriodicTasksTimes collection, using
 * one NameToIndexReplacer per call. All other keys are dropped, and values are copied unchanged.
 */
using System.Collections.Generic;
using BrareVan.Infrastructure.Settings.Sqlite.Migrations;
using LorbeRel.Shared;

namespace LorbeRel.Service.Settings.Migration;

internal class PeriodicTaskTimesConfigKeyMapper : IMigrationKeyMapper
{
    public IEnumerable<KeyValuePair<string, string>> Map(IDictionary<string, string> all)
    {
        var indexReplacer =
            new NameToIndexReplacer(
                "periodicTasksTimesCollection:PeriodicTasksTime",
                "PeriodicTasksTimes");

        foreach (var pair in all)
        {
            // Example: periodicTasksTimesCollection:PeriodicTasksTimeA:time becomes
            // PeriodicTasksTimes:0:Time when A is the first name seen.
            if (pair.Key.StartsWith("periodicTasksTimesCollection:PeriodicTasksTime"))
            {
                yield return new KeyValuePair<string, string>(
                    indexReplacer.GetNextFor(pair.Key),
                    pair.Value);
            }
        }
    }
}
