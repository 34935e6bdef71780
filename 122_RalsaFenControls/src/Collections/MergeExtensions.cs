using System;
using System.Collections.Generic;
using System.Linq;

namespace RalsaFen.Controls.Collections;

/// <summary>
/// Merges a fresh array of source items into a bound list in place: items whose key is gone are
/// removed, items whose key remains are updated, and new keys are created, so bound views keep
/// their rows instead of being rebuilt.
/// </summary>
public static class MergeExtensions
{
    public class MergeSettings<TTarget, TSource, TKey>
        where TKey : notnull
    {
        public MergeSettings(
            Func<TTarget, TKey> targetKeySelector,
            Func<TSource, TKey> sourceKeySelector,
            Func<TSource, TTarget[]> onCreate,
            Action<TSource, TTarget>? onUpdate = null,
            IEqualityComparer<TKey>? comparer = null)
        {
            TargetKeySelector = targetKeySelector;
            SourceKeySelector = sourceKeySelector;
            OnCreate = onCreate;
            OnUpdate = onUpdate;
            Comparer = comparer ?? EqualityComparer<TKey>.Default;
        }

        public Func<TTarget, TKey> TargetKeySelector { get; }

        public Func<TSource, TKey> SourceKeySelector { get; }

        public Func<TSource, TTarget[]> OnCreate { get; }

        public Action<TSource, TTarget>? OnUpdate { get; }

        public IEqualityComparer<TKey> Comparer { get; }

        public Func<TSource, TTarget, bool> RemoveExisting { get; init; } = (_, _) => false;
    }

    public static void MergeFrom<T, TKey>(this IList<T> data, T[] source, Func<T, TKey> keySelector)
        where TKey : notnull
        => data.MergeFrom(source, new MergeSettings<T, T, TKey>(keySelector, keySelector, x => [x]));

    public static void MergeFrom<TTarget, TSource, TKey>(this IList<TTarget> data, TSource[] source, MergeSettings<TTarget, TSource, TKey> settings)
        where TKey : notnull
    {
        var sources = new Dictionary<TKey, TSource>(settings.Comparer);
        foreach (var item in source)
        {
            sources[settings.SourceKeySelector(item)] = item;
        }

        var removed = data
            .Where(x => !sources.TryGetValue(settings.TargetKeySelector(x), out var s) || settings.RemoveExisting(s, x))
            .ToArray();
        if (data is ObservableRangeCollection<TTarget> range)
        {
            range.RemoveRange(removed);
        }
        else
        {
            foreach (var item in removed)
            {
                data.Remove(item);
            }
        }

        var existing = new HashSet<TKey>(data.Select(settings.TargetKeySelector), settings.Comparer);
        foreach (var item in data.ToArray())
        {
            settings.OnUpdate?.Invoke(sources[settings.TargetKeySelector(item)], item);
        }

        var added = sources.Where(x => !existing.Contains(x.Key)).SelectMany(x => settings.OnCreate(x.Value)).ToArray();
        if (data is ObservableRangeCollection<TTarget> addRange)
        {
            addRange.AddRange(added);
        }
        else
        {
            foreach (var item in added)
            {
                data.Add(item);
            }
        }
    }
}
