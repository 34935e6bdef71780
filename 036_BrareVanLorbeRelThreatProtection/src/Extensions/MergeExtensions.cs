/*
 * Reconciles a range collection against an incoming array by key. Keys not yet in the collection
 * are expanded into items and added, and keys that are gone are removed unless patching. Items
 * whose keys match are updated in place. MergeSettings holds the key selectors and callbacks, but
 * its TSource and TTarget are swapped relative to MergeFrom's, so TargetKeySelector reads incoming
 * elements and SourceKeySelector reads collection items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RalsaFen.Controls.Collections;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Extensions;

internal static class MergeExtensions
{
    internal class MergeSettings<TSource, TTarget, TKey>
    {
        public MergeSettings(Func<TSource, TKey> sourceKeySelector, Func<TTarget, TKey> targetKeySelector, Func<TTarget, TSource[]> onCreate, Action<TTarget, TSource> onUpdate)
        {
            SourceKeySelector = sourceKeySelector;
            TargetKeySelector = targetKeySelector;
            OnCreate = onCreate;
            OnUpdate = onUpdate;
        }

        public Func<TSource, TKey> SourceKeySelector { get; }

        public Func<TTarget, TKey> TargetKeySelector { get; }

        public Func<TTarget, TSource[]> OnCreate { get; }

        public Action<TTarget, TSource> OnUpdate { get; }

        /// <summary>
        /// The three predicates default to false, so by default nothing is force-removed,
        /// duplicated or updated beyond plain key matches.
        /// </summary>
        public Func<TTarget, TSource, bool> RemoveExisting { get; init; } = (_, __) => false;

        public Func<TTarget, bool> AddDuplicate { get; init; } = _ => false;

        public Func<TTarget, TSource, bool> UpdateUnchanged { get; init; } = (_, __) => false;

        public bool IsPatch { get; init; }
    }

    internal static void MergeFrom<TTarget, TSource, TKey>(
        this IRangeCollection<TTarget> data,
        TSource[] sourceArray,
        MergeSettings<TTarget, TSource, TKey> settings)
    {
        // ToDictionary throws ArgumentException if two incoming elements share a key.
        var sourceDictionary = sourceArray.ToDictionary(x => settings.TargetKeySelector(x), x => x);

        var currentSessionIds = new HashSet<TKey>(data.Select(settings.SourceKeySelector));
        var updatedSessionIds = new HashSet<TKey>(sourceDictionary.Keys);
        // Keys present both before and after the merge, captured before any add or remove.
        var remainingSessionIds = new HashSet<TKey>(currentSessionIds.Intersect(updatedSessionIds));

        var sessionsToAdd = sourceDictionary
            .Values
            .Where(m => !currentSessionIds.Contains(settings.TargetKeySelector(m)) || settings.AddDuplicate(m))
            .SelectMany(x => settings.OnCreate(x))
            .ToArray();

        data.AddRange(sessionsToAdd);

        if (!settings.IsPatch)
        {
            // The || short-circuits, so the dictionary lookup runs only for keys the incoming
            // array contains. Example: collection keys {1,2} and incoming {2,3} mean items for 3
            // were just added, item 1 is removed and item 2 stays.
            var sessionsToRemove = data
                .Where(vm => !updatedSessionIds.Contains(settings.SourceKeySelector(vm)) || settings.RemoveExisting(sourceDictionary[settings.SourceKeySelector(vm)], vm))
                .ToArray();

            data.RemoveRange(sessionsToRemove);
        }

        // Items created for new keys are updated only when UpdateUnchanged returns true, since
        // their keys are not in remainingSessionIds.
        var sessionsToUpdate = data.Where(vm =>
        {
            var key = settings.SourceKeySelector(vm);
            if (remainingSessionIds.Contains(key))
            {
                return true;
            }

            return sourceDictionary.ContainsKey(key) && settings.UpdateUnchanged(sourceDictionary[key], vm);
        });

        foreach (var sessionToUpdate in sessionsToUpdate)
        {
            var source = sourceDictionary[settings.SourceKeySelector(sessionToUpdate)];
            settings.OnUpdate(source, sessionToUpdate);
        }
    }
}
