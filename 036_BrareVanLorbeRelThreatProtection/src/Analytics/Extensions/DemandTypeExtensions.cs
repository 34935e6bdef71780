/*
 * Maps a DemandType to the string sent to analytics. None yields its own enum name, CloseFirefox
 * yields a fixed event label, and any other value throws ArgumentOutOfRangeException.
 */
using System;
using BrareVan.LorbeRel.ThreatProtection.UI.Models.Initiator;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Analytics.Extensions;

internal static class DemandTypeExtensions
{
    public static string GetAnalyticsValue(this DemandType demandType)
    {
        return demandType switch
        {
            DemandType.None => demandType.ToString(),
            DemandType.CloseFirefox => "threat_protection_firefox_on",
            _ => throw new ArgumentOutOfRangeException(nameof(demandType), demandType, null)
        };
    }
}
