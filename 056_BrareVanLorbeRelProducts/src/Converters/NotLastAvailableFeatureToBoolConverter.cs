using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.ProductHub;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Lifecycle;
using BrareVan.LorbeRel.Products.ProductHub.ViewModels.Features;
using LorbeRel.Application.ViewModels.Shell.ModularZones.ProductHub;

namespace BrareVan.LorbeRel.Products.Converters;

/// <summary>
/// Expects the item in values[0], its list in values[1] and an optional loading binding in
/// values[2].
/// </summary>
internal class NotLastAvailableFeatureToBoolConverter : IMultiValueConverter
{
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        // With fewer than two bindings there is no list to compare against, so the result is true.
        if (values.Length <= 1)
        {
            return true;
        }

        // Loading state - features not ready yet
        if (values.Length >= 3 && values[2] == DependencyProperty.UnsetValue)
        {
            return false;
        }

        // If this is a feature, check if it's the last available one
        if (values[0] is Feature feature && feature.IsAvailable)
        {
            var features = values[1] as IEnumerable<Feature>;
            if (features != null && features.Any())
            {
                // Reference comparison: true for every available feature except the last available
                // one in the list.
                return (object)features.Last(f => f.IsAvailable) != feature;
            }
        }

        // If this is the zone content
        if (values[0] is IZoneState<SecuritySuiteZoneViewState> securitySuiteZoneState &&
            securitySuiteZoneState.ViewState?.Available == true)
        {
            // Get the last available pillar
            var lastAvailable = (values[1] as ReadOnlyObservableCollection<SecuritySuiteContentViewModel>)?
                .Where(view => (view.View.DataContext as IZoneState<SecuritySuiteZoneViewState>)?.ViewState?.Available == true)
                .LastOrDefault();

            // Return true if this zone content is NOT the last available
            return lastAvailable?.View.DataContext != values[0];
        }

        // Unavailable features and zones, and any other item type, give false.
        return false;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
