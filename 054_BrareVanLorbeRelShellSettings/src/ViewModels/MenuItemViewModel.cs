/*
 * Menu entry screen whose title and icon are enum values that must be set when the object is
 * created. ToString returns the title's GetEnumValue text followed by a period.
 */
using System;
using Caliburn.Micro;
using BrareVan.UI.Localization.Extensions;

namespace BrareVan.LorbeRel.Shell.Settings.ViewModels;

internal class MenuItemViewModel : Screen
{
    private readonly Enum _title;
    private readonly Enum _icon;

    public required Enum Title
    {
        get => _title;
        init
        {
            // The equality check skips the notification if the value matches the backing field's
            // current value.
            if (Equals(_title, value))
            {
                return;
            }

            _title = value;
            NotifyOfPropertyChange();
        }
    }

    public required Enum Icon
    {
        get => _icon;
        init
        {
            if (Equals(_icon, value))
            {
                return;
            }

            _icon = value;
            NotifyOfPropertyChange();
        }
    }

    public override string ToString() => $"{Title.GetEnumValue()}.";
}
