/*
 * Maps the Meshnet state onto the toggle's four states, showing the two transitional states as
 * toggling on or off.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using RalsaFen.Controls.Controls.Checkbox;
using BrareVan.LorbeRel.Meshnet.Contracts.Models;

namespace BrareVan.LorbeRel.Meshnet.App.Views.MeshnetShared.Converters;

internal class MeshnetStateToToggleStateConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Non-MeshnetState input, including null, yields Unset so the binding falls back; a
        // MeshnetState outside the four listed members throws.
        if (value is MeshnetState meshnetState)
        {
            return meshnetState switch
            {
                MeshnetState.Enabled => ToggleState.On,
                MeshnetState.Disabled => ToggleState.Off,
                MeshnetState.TurningOn => ToggleState.TogglingOn,
                MeshnetState.TurningOff => ToggleState.TogglingOff,
                _ => throw new ArgumentOutOfRangeException()
            };
        }

        return DependencyProperty.UnsetValue;
    }

    /// <summary>
    /// One-way only: a two-way binding that tried to write the toggle back would throw here.
    /// </summary>
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
        throw new NotImplementedException();
}
