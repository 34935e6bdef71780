/*
 * Picks an icon for a device from its type and VPN connection state. Connected states, including
 * the TPLite variant, use the small connected icon set, and every other state uses the medium set.
 * Missing or mistyped inputs give null.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using BrareVan.LorbeRel.Meshnet.Contracts.Models;
using BrareVan.UI.Aurora.Controls.Controls.Icons;
using LorbeRel.Application.ViewModels.Servers.ServerList.Models;

namespace BrareVan.LorbeRel.Meshnet.App.Views.Meshnet.Converters;

public class MeshnetStateToSearchIconConverter : IMultiValueConverter
{
    /// <summary>
    /// Needs at least two values, the device type first and the connection state second; any extra
    /// values are ignored.
    /// </summary>
    public object? Convert(
        object[] values,
        Type targetType,
        object parameter,
        CultureInfo culture) =>
        values.Length >= 2
        && values[0] is DeviceType deviceType
        && values[1] is ServerVpnState connectionState
            ? GetIcon(deviceType, connectionState)
            : null;

    public object[] ConvertBack(
        object value,
        Type[] targetTypes,
        object parameter,
        CultureInfo culture) =>
        throw new NotImplementedException();

    /// <summary>
    /// For example, Windows with Connected gives LaptopWindowsSmallConnected, while Windows with
    /// any other state gives LaptopWindowsMedium.
    /// </summary>
    private static IconTypes? GetIcon(
        DeviceType deviceType,
        ServerVpnState connectionState)
    {
        return connectionState is
            ServerVpnState.Connected or
            ServerVpnState.ConnectedThroughTPLite
                ? SmallIconMapping(deviceType)
                : MediumIconMapping(deviceType);
    }

    /// <summary>
    /// A device type outside the six listed falls to default, the enum's zero value, not null; the
    /// same holds in the medium mapping.
    /// </summary>
    private static IconTypes SmallIconMapping(DeviceType deviceType)
    {
        return deviceType switch
        {
            DeviceType.Android => IconTypes.PhoneSmallConnected,
            DeviceType.IOS => IconTypes.TabletSmallConnected,
            DeviceType.Linux => IconTypes.LaptopSmallConnected,
            DeviceType.MacOS => IconTypes.IMacSmallConnected,
            DeviceType.Windows => IconTypes.LaptopWindowsSmallConnected,
            DeviceType.AndroidTv => IconTypes.SetUpBoxSmallConnected,
            _ => default
        };
    }

    private static IconTypes MediumIconMapping(DeviceType deviceType)
    {
        return deviceType switch
        {
            DeviceType.Android => IconTypes.PhoneMedium,
            DeviceType.IOS => IconTypes.TabletMedium,
            DeviceType.Linux => IconTypes.LaptopMedium,
            DeviceType.MacOS => IconTypes.IMacMedium,
            DeviceType.Windows => IconTypes.LaptopWindowsMedium,
            DeviceType.AndroidTv => IconTypes.SetUpBoxMediumConnected,
            _ => default
        };
    }
}
