using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Models;

namespace BrareVan.LorbeRel.Meshnet.App.Views.Meshnet.Converters;

/// <summary>
/// From (device, ping result, copy command): the device's shown values (name, IP, magic DNS) and the
/// ping result, skipping empty ones; no device gives an empty list.
/// </summary>
internal class MeshnetDeviceInfoValueListBindingConverter : IMultiValueConverter
{
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        if (values.Length == 0 || values[0] is not MeshnetDeviceModel device)
        {
            return Array.Empty<string>();
        }

        IEnumerable<string?> items = [device.DeviceDisplayName, device.DeviceIp, device.MagicDns, values.Length > 1 ? values[1] as string : null];
        return items.Where(x => !string.IsNullOrEmpty(x)).ToList();
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) =>
        throw new NotImplementedException();
}
