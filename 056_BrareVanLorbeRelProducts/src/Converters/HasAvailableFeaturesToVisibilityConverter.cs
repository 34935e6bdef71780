/*
 * WPF converter that shows an element when a Feature collection has at least one available feature
 * and collapses it otherwise. It converts one way only.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using BrareVan.LorbeRel.Products.ProductHub.ViewModels.Features;

namespace BrareVan.LorbeRel.Products.Converters;

internal class HasAvailableFeaturesToVisibilityConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Null or non-Feature values fall back to Visible.
        if (value is not IEnumerable<Feature> collection)
        {
            return Visibility.Visible;
        }

        // An empty collection collapses the element.
        return collection.Any(f => f.IsAvailable) ? Visibility.Visible : Visibility.Collapsed;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
