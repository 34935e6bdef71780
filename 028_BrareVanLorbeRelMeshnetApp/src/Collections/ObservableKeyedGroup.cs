/*
 * A grouped observable collection that also carries a group key and exposes its items through the
 * read-only group interface. Enumeration and the interface's Source both go to the base Source
 * collection.
 */
using System.Collections.Generic;
using BrareVan.LorbeRel.Meshnet.App.Collections;
using BrareVan.LorbeRel.Meshnet.App.Collections;

namespace BrareVan.LorbeRel.Meshnet.App.Collections;

internal class ObservableKeyedGroup<TGroupKey, TItemKey, TItemValue>
    : GroupedObservableCollection<TItemKey, TItemValue>, IReadOnlyObservableGroup<TGroupKey, TItemValue>
{
    public TGroupKey Key { get; }

    public new IEnumerator<TItemValue> GetEnumerator() => Source.GetEnumerator();

    public ObservableKeyedGroup(TGroupKey key)
    {
        Key = key;
    }

    IEnhancedObservableCollection<TItemValue> IReadOnlyObservableGroup<TGroupKey, TItemValue>.Source =>
        base.Source;
}
