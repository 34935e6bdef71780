/*
 * Mirrors the shared device list while leaving out Empty placeholders. Construction and a Reset
 * both merge the full filtered source using Device.Identifier as the key. Add and Remove
 * notifications are applied one batch at a time. Any other change, such as Move or Replace, throws
 * NotSupportedException.
 */
using RalsaFen.Controls.Collections;
using BrareVan.LorbeRel.Meshnet.App.Collections;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.FileSharing.Extensions;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Lists;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Models;
using LorbeRel.Shared;

namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.FileSharing;

internal class FileSharingDeviceCollection : EnhancedObservableCollection<MeshnetDeviceModel>
{
    protected MeshnetDeviceModelList Source { get; }

    public FileSharingDeviceCollection(MeshnetDeviceModelList source)
    {
        Source = source;
        // The merge runs before subscribing, so the collection already matches the source when the
        // first notification arrives.
        this.MergeFrom(Source.Where(x => !x.IsEmpty).ToArray(), item => item.Device.Identifier);
        ((SynchronizedObservableCollection<MeshnetDeviceModel>)source).CollectionChanged += OnCollectionChanged;
    }

    private void OnCollectionChanged(object? sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        switch (e.Action)
        {
            case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                // Added Empty placeholders are filtered out here too, keeping the same rule as the
                // full merge.
                AddRange(e.NewItems?.OfType<MeshnetDeviceModel>().Where(x => !x.IsEmpty) ?? []);
                break;
            case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                // Removal is not filtered, since Empty items were never added.
                RemoveRange(e.OldItems?.OfType<MeshnetDeviceModel>() ?? []);
                break;
            case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
                this.MergeFrom(Source.Where(x => !x.IsEmpty).ToArray(), item => item.Device.Identifier);
                break;
            default:
                // Throwing here stops the copy from silently falling out of step with the source.
                throw new NotSupportedException($"Synchronization of \"{e.Action}\" action isn't supported");
        }
    }
}
