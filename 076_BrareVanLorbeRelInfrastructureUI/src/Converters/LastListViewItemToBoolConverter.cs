/*
 * Takes an item container as its value and returns true when that container holds the last item of
 * its owning ItemsControl, for example to style the final row differently. Conversion back is not
 * supported.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Converters;

public class LastListViewItemToBoolConverter : IValueConverter
{
    public LastListViewItemToBoolConverter() {}

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // The bound value must be the container itself. Any other type throws an
        // InvalidCastException here.
        var container = (System.Windows.DependencyObject)value;
        var itemsControl = System.Windows.Controls.ItemsControl.ItemsControlFromItemContainer(container);
        // Compares the container's generated index with the last index of the control's Items.
        return (itemsControl.ItemContainerGenerator.IndexFromContainer(container) == itemsControl.Items.Count - 1);
    }

    public object ConvertBack(object value, Type targetTypes, object parameter, CultureInfo culture)
        => throw new NotSupportedException();
}
