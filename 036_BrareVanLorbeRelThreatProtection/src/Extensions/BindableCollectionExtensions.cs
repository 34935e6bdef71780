/*
 * Extension methods that refill, empty or replace the items of a Caliburn.Micro
 * BindableCollection, disposing outgoing elements that implement IDisposable. Update and
 * DisposeClear lock on the collection object, dispose every disposable element, then clear it.
 * Replace does not lock and disposes only the one matched element. Each method swallows
 * OperationCanceledException.
 */
using System;
using System.Linq;
using Caliburn.Micro;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Extensions;

public static class BindableCollectionExtensions
{
    public static void Update<T>(this BindableCollection<T> source, System.Collections.Generic.IEnumerable<T> collection)
    {
        try
        {
            lock (source)
            {
                // Disposal has to come before Clear, because once the collection is cleared the
                // old elements can no longer be reached to dispose them.
                TryDispose(source);
                source.Clear();
                source.AddRange(collection);
            }
        }
        catch (OperationCanceledException)
        {
            // ignore.
        }
    }

    public static void DisposeClear<T>(this BindableCollection<T> source)
    {
        try
        {
            lock (source)
            {
                TryDispose(source);
                source.Clear();
            }
        }
        catch (OperationCanceledException)
        {
            // ignore.
        }
    }

    public static void Replace<T>(this BindableCollection<T> source, T itemToReplace, T itemToReplaceWith)
    {
        try
        {
            // A missing item gives -1 and returns early, so nothing is disposed or replaced.
            var index = source.IndexOf(itemToReplace);
            if (index == -1)
            {
                return;
            }

            TryDispose(source[index]);
            source[index] = itemToReplaceWith;
        }
        catch (OperationCanceledException)
        {
            // ignore.
        }
    }

    private static void TryDispose<T>(BindableCollection<T> collection)
    {
        foreach (var disposable in collection.OfType<IDisposable>())
        {
            disposable.Dispose();
        }
    }

    private static void TryDispose<T>(T item)
    {
        if (item is IDisposable disposable)
        {
            disposable.Dispose();
        }
    }
}
