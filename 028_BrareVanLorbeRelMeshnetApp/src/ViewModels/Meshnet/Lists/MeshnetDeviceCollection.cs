/*
 * Mirrors a MeshnetDeviceModelList into an observable collection that also holds the list's
 * Current device. The constructor adds Current and then follows the source's change events: added
 * items are copied except empty models, removed items are dropped, and a reset merges the source's
 * non-empty items plus Current. Replace and Move throw NotSupportedException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using RalsaFen.Controls.Collections;
using BrareVan.LorbeRel.Meshnet.App.Collections;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.FileSharing.Extensions;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Lists;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Models;

namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Lists
{
    internal class MeshnetDeviceCollection : EnhancedObservableCollection<MeshnetDeviceModel>
    {
        protected MeshnetDeviceModelList Source { get; }

        public MeshnetDeviceCollection(MeshnetDeviceModelList source)
        {
            Source = source;
            // Only Current is added here; items already in the source are not copied until an Add
            // or Reset event arrives.
            Add(source.Current);
            source.CollectionChanged += OnCollectionChanged;
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                {
                    // A null NewItems becomes an empty sequence, so AddRange receives no items.
                    IEnumerable<MeshnetDeviceModel> createdWrappers = e.NewItems?.OfType<MeshnetDeviceModel>().Where(x => !x.IsEmpty)
                                                                      ?? Array.Empty<MeshnetDeviceModel>();
                    AddRange(createdWrappers);
                    break;
                }
                case NotifyCollectionChangedAction.Remove:
                {
                    IEnumerable<MeshnetDeviceModel> removedWrappers = e.OldItems?.OfType<MeshnetDeviceModel>()
                                                                      ?? Array.Empty<MeshnetDeviceModel>();
                    // Removals are not filtered on IsEmpty, unlike additions.
                    RemoveRange(removedWrappers);
                    break;
                }
                case NotifyCollectionChangedAction.Reset:
                {
                    // Items on both sides are matched on Device.Identifier, and Current is
                    // appended so a reset keeps it in the collection.
                    this.MergeFrom(Source.Where(x => !x.IsEmpty).Concat([Source.Current]).ToArray(), new MergeExtensions.MergeSettings<MeshnetDeviceModel, MeshnetDeviceModel, string>(item => item.Device.Identifier, item => item.Device.Identifier, x => new[] { x }));
                    break;
                }
                default:
                    throw new NotSupportedException($"Synchronization of \"{e.Action}\" action isn't supported");
            }
        }
    }
}
