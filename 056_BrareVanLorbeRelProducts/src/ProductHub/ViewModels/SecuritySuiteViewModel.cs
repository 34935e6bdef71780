/*
 * A Caliburn.Micro conductor that keeps all its children active. It exposes the features, minus
 * internal ones and sorted by Position, together with the zone items taken from
 * ISecuritySuiteZoneItems. It subscribes to the Features collection before filling it, so each
 * added feature gets an IsAvailable listener. Any feature's IsAvailable change raises a change
 * notification for Features as a whole.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using Caliburn.Micro;
using BrareVan.LorbeRel.Products.ProductHub.ViewModels.Features;
using Task = System.Threading.Tasks.Task;
using CancellationToken = System.Threading.CancellationToken;
using LorbeRel.Application.ViewModels.Shell.ModularZones.ProductHub;
using LorbeRel.Shared;

namespace BrareVan.LorbeRel.Products.ProductHub.ViewModels;

internal class SecuritySuiteViewModel : Conductor<SecuritySuiteContentViewModel>.Collection.AllActive
{
    public ObservableCollection<Feature> Features { get; } = [];
    public ReadOnlyObservableCollection<SecuritySuiteContentViewModel> SecuritySuiteZoneItems { get;  }

    public SecuritySuiteViewModel(IReadOnlyCollection<Feature> features, ISecuritySuiteZoneItems securitySuiteZoneItems)
    {
        // A weak handler attached before AddRange so that the change events raised while adding
        // reach OnItemsCollectionChanged. It holds this view model only weakly.
        WeakEventManager<ObservableCollection<Feature>, NotifyCollectionChangedEventArgs>.AddHandler(Features, nameof(Features.CollectionChanged), OnItemsCollectionChanged);
        // Example: features at positions 3, 1 and 2, where the position-2 feature is internal, end
        // up as the features at 1 then 3.
        Features.AddRange(features.Where(c => !c.IsInternal).OrderBy(c => c.Position));
        SecuritySuiteZoneItems = securitySuiteZoneItems.Items;

        // Loops over the full input, so internal features hidden from Features are still conducted
        // by this screen.
        foreach (var feature in features)
        {
            feature.ConductWith(this);
        }
    }

    protected override Task OnInitializeAsync(CancellationToken cancellationToken)
    {
        // Zone items are conducted at initialization, not at construction.
        foreach (var item in SecuritySuiteZoneItems)
        {
            item.ConductWith(this);
        }

        return base.OnInitializeAsync(cancellationToken);
    }

    private void OnItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        if (e.OldItems is not null)
        {
            foreach (var oldItem in e.OldItems)
            {
                // OldItems is untyped, hence the cast. This stops the listener for items that
                // leave the collection.
                PropertyChangedEventManager.RemoveHandler((INotifyPropertyChanged)oldItem, OnItemPropertyChanged, nameof(Feature.IsAvailable));
            }
        }

        if (e.NewItems is not null)
        {
            foreach (Feature newItem in e.NewItems)
            {
                // Removing before adding keeps a re-added item from receiving two subscriptions.
                PropertyChangedEventManager.RemoveHandler(newItem, OnItemPropertyChanged, nameof(Feature.IsAvailable));
                PropertyChangedEventManager.AddHandler(newItem, OnItemPropertyChanged, nameof(Feature.IsAvailable));
            }
        }
    }

    private void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        // Reports Features itself as changed, so bindings that depend on item availability are
        // refreshed.
        NotifyOfPropertyChange(() => Features);
    }
}
