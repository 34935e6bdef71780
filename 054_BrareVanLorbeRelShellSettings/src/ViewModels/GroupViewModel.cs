/*
 * Hosts the items of one settings group, keeps every item active together, and decides which items
 * draw a divider line. Items are added on initialization. A weak handler on each item's
 * IsAvailable flag recalculates dividers whenever availability changes. When sections are
 * configured, the divider and visibility rules apply per section, and sections are split into
 * inline body and bottom lists. Otherwise the whole item list is treated as one run. Inner pages
 * are kept apart and exposed only through the navigation container interface, and Dispose unhooks
 * the handlers before disposing the items.
 */
using ItemAvailability = BrareVan.LorbeRel.Shell.Abstractions.Settings.IAvailabilityState;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using BrareVan.LorbeRel.Shell.Abstractions.Settings.Configuration;
using BrareVan.LorbeRel.Shell.Settings.Configuration;
using BrareVan.LorbeRel.Shell.Settings.Zone;

namespace BrareVan.LorbeRel.Shell.Settings.ViewModels;

[SuppressMessage("ReSharper", "InconsistentNaming", Justification = "Convention. Uppercased parameter indicates this is a constructor parameter.")]
internal class GroupViewModel : Conductor<ItemViewModel>.Collection.AllActive, INavigationContainer, IDisposable
{
    /// <summary>
    /// Items handed in at construction and added to the conductor only during initialization.
    /// </summary>
    private readonly IReadOnlyCollection<ItemViewModel> _uninitializedItems;
    /// <summary>
    /// Inner pages reachable from this group; they are not conducted here.
    /// </summary>
    private readonly IReadOnlyCollection<InnerItemViewModel> _innerItems;
    private readonly IReadOnlyList<ItemSectionViewModel> _sections;

    public GroupViewModel(
        /* @inject */ IReadOnlyCollection<ItemViewModel> uninitializedItems,
        /* @inject */ IReadOnlyCollection<InnerItemViewModel> innerItems)
    {
        _uninitializedItems = uninitializedItems;
        _innerItems = innerItems;
        _sections = [];
    }

    public required Enum Title
    {
        get => field;
        init
        {
            if (Equals(field, value))
            {
                return;
            }

            field = value;
            NotifyOfPropertyChange();
        }
    }

    public required Enum SubTitle
    {
        get => field;
        init
        {
            if (Equals(field, value))
            {
                return;
            }

            field = value;
            NotifyOfPropertyChange();
        }
    }

    /// <summary>
    /// Changing sections also raises notifications for the three properties derived from them, so
    /// bindings to UsesSections, BodySections and BottomSections refresh.
    /// </summary>
    public IReadOnlyList<ItemSectionViewModel> Sections
    {
        get => _sections;
        init
        {
            if (Equals(_sections, value))
            {
                return;
            }

            _sections = value;
            NotifyOfPropertyChange(nameof(UsesSections));
            NotifyOfPropertyChange(nameof(BodySections));
            NotifyOfPropertyChange(nameof(BottomSections));
            NotifyOfPropertyChange();
        }
    }

    public bool UsesSections => Sections.Count > 0;

    public IEnumerable<ItemSectionViewModel> BodySections =>
        Sections.Where(section => section.Placement == SectionPlacement.Inline);

    public IEnumerable<ItemSectionViewModel> BottomSections =>
        Sections.Where(section => section.Placement == SectionPlacement.Bottom);

    protected override Task OnInitializeAsync(CancellationToken cancellationToken)
    {
        // Items join the conductor before handlers are attached, so the loop below covers every
        // added item.
        Items.AddRange(_uninitializedItems);

        foreach (var item in Items)
        {
            // PropertyChangedEventManager holds the handler weakly and filters on the IsAvailable
            // property name, so other property changes do not trigger a recount.
            PropertyChangedEventManager.AddHandler(
                item.Availability,
                OnItemAvailabilityChanged,
                nameof(ItemAvailability.IsAvailable));
        }

        // Dividers are computed once up front, because the handler only reacts to later
        // availability changes.
        UpdateDividers();

        return base.OnInitializeAsync(cancellationToken);
    }

    IEnumerable<object> INavigationContainer.GetChildren()
    {
        return _innerItems;
    }

    private void OnItemAvailabilityChanged(object? sender, PropertyChangedEventArgs e)
    {
        UpdateDividers();
    }

    private void UpdateDividers()
    {
        if (UsesSections)
        {
            UpdateSections();
        }
        else
        {
            UpdateDividers(Items);
        }
    }

    /// <summary>
    /// Only card sections get their dividers recalculated; items in other sections keep their
    /// current ShowDivider value. Every section is hidden when none of its items is available. For
    /// example, a section whose two items are both unavailable gets IsVisible false.
    /// </summary>
    private void UpdateSections()
    {
        foreach (var section in Sections)
        {
            if (section.IsCard)
            {
                UpdateDividers(section.Items);
            }

            section.IsVisible = section.Items.Any(item => item.Availability.IsAvailable);
        }
    }

    /// <summary>
    /// Each available item shows a divider unless it is the first available one, and unavailable
    /// items never show one. For A unavailable, B available and C available: A gets false, B gets
    /// false because it is the first available item, and C gets true.
    /// </summary>
    private static void UpdateDividers(IEnumerable<ItemViewModel> items)
    {
        var first = true;
        foreach (var window in items)
        {
            var isAvailable = window.Availability.IsAvailable;
            window.ShowDivider = isAvailable && !first;

            if (isAvailable)
            {
                first = false;
            }
        }
    }

    /// <summary>
    /// Handlers are removed before each item is disposed, matching the subscription made during
    /// initialization.
    /// </summary>
    public void Dispose()
    {
        foreach (var item in Items)
        {
            PropertyChangedEventManager.RemoveHandler(
                item.Availability,
                OnItemAvailabilityChanged,
                nameof(ItemAvailability.IsAvailable));
            item.Dispose();
        }
    }
}
