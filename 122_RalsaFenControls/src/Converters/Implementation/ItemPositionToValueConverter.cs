/*
 * Maps an item container's position in its owning ItemsControl to one of three settable values:
 * first, last, or in between. Anything that is not a container of an ItemsControl gets
 * InBetweenValue. The mapping works in one direction only.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace RalsaFen.Controls.Converters.Implementation;

public sealed class ItemPositionToValueConverter : IValueConverter
{
    public object? FirstValue { get; set; }
    
    public object? LastValue { get; set; }

    public object? InBetweenValue { get; set; }
    
    public bool ItemIsUIContainer { get; set; }

    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        if (value is DependencyObject dependencyObject &&
            ItemsControl.ItemsControlFromItemContainer(dependencyObject) is { } parent)
        {
            // ItemIsUIContainer picks the lookup: by generated container, or by searching Items
            // for the object itself. If the object is not found, the index is -1.
            var index = ItemIsUIContainer
                ? parent.ItemContainerGenerator.IndexFromContainer(dependencyObject)
                : parent.Items.IndexOf(dependencyObject);

            // This check comes first, so a single item gets FirstValue even though it is also the
            // last one.
            if (index == 0)
            {
                return FirstValue;
            }
            
            // With an empty Items collection, an index of -1 equals Count - 1 and yields
            // LastValue. With any other count, -1 yields InBetweenValue.
            return index == parent.Items.Count - 1
                ? LastValue
                : InBetweenValue;
        }

        return InBetweenValue;
    }

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) =>
        throw new NotSupportedException();
}
