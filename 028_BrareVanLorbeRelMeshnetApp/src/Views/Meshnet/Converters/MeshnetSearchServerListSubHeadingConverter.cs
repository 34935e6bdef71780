/*
 * Chooses the sub-heading text for a search-list entry from four bound values: the meshnet flag,
 * the server name, the VPN-disabled flag and the meshnet name.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace BrareVan.LorbeRel.Meshnet.App.Views.Meshnet.Converters;

public class MeshnetSearchServerListSubHeadingConverter : IMultiValueConverter
{
    public object? Convert(
        object[] values,
        Type targetType,
        object parameter,
        CultureInfo culture)
    {
        // Fewer than four values, or any value of the wrong type, gives null.
        if (values.Length < 4)
        {
            return null;
        }

        return values[0] is bool isMeshnetServer
               && values[1] is string serverName
               && values[2] is bool isVpnDisabled
               && values[3] is string meshnetName
                   ? ResolveSubHeading(
                       isMeshnetServer,
                       serverName,
                       isVpnDisabled,
                       meshnetName)
                   : null;
    }

    public object[] ConvertBack(
        object value,
        Type[] targetTypes,
        object parameter,
        CultureInfo culture) =>
        throw new NotImplementedException();

    /// <summary>
    /// A non-meshnet entry shows the server name. A meshnet entry shows the meshnet name while VPN
    /// is enabled and nothing otherwise; for example, (true, "x", true, "m") gives null.
    /// </summary>
    private static string? ResolveSubHeading(
        bool isMeshnetServer,
        string serverName,
        bool isVpnDisabled,
        string meshnetName)
    {
        if (!isMeshnetServer)
        {
            return serverName;
        }

        return !isVpnDisabled
            ? meshnetName
            : null;
    }
}
