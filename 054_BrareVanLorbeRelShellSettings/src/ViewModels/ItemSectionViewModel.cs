/*
 * Groups item view models into a section whose card style, item list and placement (inline unless
 * given) are fixed at construction. IsVisible can be set only within this assembly and raises a
 * change notification when its value changes.
 */
using System.Collections.Generic;
using Caliburn.Micro;
using BrareVan.LorbeRel.Shell.Settings.Configuration;

namespace BrareVan.LorbeRel.Shell.Settings.ViewModels;

internal class ItemSectionViewModel : PropertyChangedBase
{
    private bool _isVisible;

    public ItemSectionViewModel(
        bool isCard,
        IReadOnlyList<ItemViewModel> items,
        SectionPlacement placement = SectionPlacement.Inline)
    {
        IsCard = isCard;
        Items = items;
        Placement = placement;
    }

    public bool IsCard { get; }

    public IReadOnlyList<ItemViewModel> Items { get; }

    public SectionPlacement Placement { get; }

    public bool IsVisible
    {
        get => _isVisible;
        internal set
        {
            // Skips the notification when the value is unchanged.
            if (_isVisible == value)
            {
                return;
            }

            _isVisible = value;
            NotifyOfPropertyChange();
        }
    }
}
