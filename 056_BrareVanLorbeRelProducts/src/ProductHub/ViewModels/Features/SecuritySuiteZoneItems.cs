using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using Caliburn.Micro;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.ProductHub;
using LorbeRel.Application.ViewModels.Shell.ModularZones.ProductHub;

namespace BrareVan.LorbeRel.Products.ProductHub.ViewModels.Features;

/// <summary>
/// The views other modules placed in the security-suite zone, ordered by weight.
/// </summary>
internal interface ISecuritySuiteZoneItems
{
    ReadOnlyObservableCollection<SecuritySuiteContentViewModel> Items { get; }
}

internal sealed class SecuritySuiteZoneItems : ISecuritySuiteZoneItems
{
    private readonly ObservableCollection<SecuritySuiteContentViewModel> _items = [];

    public SecuritySuiteZoneItems(SecuritySuiteZone zone)
    {
        Items = new ReadOnlyObservableCollection<SecuritySuiteContentViewModel>(_items);
        foreach (var view in zone.Views)
        {
            Add(view);
        }

        // Modules may place their views after this list is made.
        zone.Views.CollectionChanged += (_, e) =>
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (ViewDecorator<SecuritySuiteZoneProperties> view in e.NewItems!)
                {
                    Add(view);
                }
            }
        };
    }

    public ReadOnlyObservableCollection<SecuritySuiteContentViewModel> Items { get; }

    private void Add(ViewDecorator<SecuritySuiteZoneProperties> view)
    {
        var index = _items.TakeWhile(item => item.Weight <= view.Properties.Weight).Count();
        _items.Insert(index, new SecuritySuiteContentViewModel(view));
    }
}

/// <summary>
/// One module's view in the security-suite zone, initialized, activated and deactivated with the
/// product hub.
/// </summary>
internal sealed class SecuritySuiteContentViewModel : Screen
{
    private readonly ViewDecorator<SecuritySuiteZoneProperties> _view;

    public SecuritySuiteContentViewModel(ViewDecorator<SecuritySuiteZoneProperties> view)
    {
        _view = view;
    }

    public int Weight => _view.Properties.Weight;

    public FrameworkElement View => _view.Content!;

    protected override Task OnInitializeAsync(CancellationToken cancellationToken) => _view.OnInitialize(cancellationToken);

    protected override Task OnActivateAsync(CancellationToken cancellationToken) => _view.OnActivate(cancellationToken);

    protected override Task OnDeactivateAsync(bool close, CancellationToken cancellationToken) => _view.OnDeactivate(cancellationToken);
}
