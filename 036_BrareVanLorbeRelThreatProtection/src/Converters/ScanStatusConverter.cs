/*
 * Passes a ScanStatus through unchanged, using the typed ValueConverter base, but only for the
 * seven listed members. Any other value, such as an integer cast to the enum, throws
 * NotSupportedException.
 */
using System;
using System.Globalization;
using BrareVan.LorbeRel.ThreatProtection.UI.Models;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Converters;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Converters;

public class ScanStatusConverter : ValueConverter<ScanStatus, ScanStatus>
{
    protected override ScanStatus CoreConvert(ScanStatus value, Type targetType, object parameter, CultureInfo culture)
    {
        // Adding a ScanStatus member requires a matching arm here, or converting that member
        // throws.
        return value switch
        {
            ScanStatus.Clean => ScanStatus.Clean,
            ScanStatus.QuickScanned => ScanStatus.QuickScanned,
            ScanStatus.Malware => ScanStatus.Malware,
            ScanStatus.ScanCancelled => ScanStatus.ScanCancelled,
            ScanStatus.Error => ScanStatus.Error,
            ScanStatus.NotSupported => ScanStatus.NotSupported,
            ScanStatus.DoubleExtension => ScanStatus.DoubleExtension,
            _ => throw new NotSupportedException(),
        };
    }
}
