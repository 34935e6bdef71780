using System;
using System.Globalization;
using System.Windows.Data;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Models;
using BrareVan.UI.Commands.Behaviors;

namespace BrareVan.LorbeRel.Meshnet.App.Views.Meshnet.Converters;

/// <summary>
/// From (device name, device): null while the device takes files, so the drop hint shows;
/// Invalid when it is offline or does not allow files, so the "cannot send" hint shows.
/// </summary>
internal class DragAndDropInfoTextConverter : IMultiValueConverter
{
    public object? Convert(object[] values, Type targetType, object parameter, CultureInfo culture) =>
        values.Length > 1 && values[1] is MeshnetDeviceModel { IsOnline: true, PeerAllowsSendFiles: true }
            ? null
            : DragAndDropTargetType.Invalid;

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) =>
        throw new NotImplementedException();
}
