/*
 * One-way WPF converter that turns a bound feature collection into true when at least one feature
 * reports IsAvailable.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using BrareVan.LorbeRel.Products.ProductHub.ViewModels.Features;

namespace BrareVan.LorbeRel.Products.Converters;

internal class HasAvailableFeaturesToBoolConverter : IValueConverter
{
    public object Convert(object value,
                          System.Type targetType,
                          object parameter,
                          CultureInfo culture)
    {
        // A null value, an empty sequence or a value that is not a Feature sequence all give
        // false. ConvertBack throws, so bindings must stay one-way.
        if (value is IEnumerable<Feature> items)
        {
            return items.Any(f => f.IsAvailable);
        }
        return false;
    }

    public object ConvertBack(object value,
                              System.Type targetType,
                              object parameter,
                              CultureInfo culture)
    {
        throw new System.NotImplementedException();
    }
}
