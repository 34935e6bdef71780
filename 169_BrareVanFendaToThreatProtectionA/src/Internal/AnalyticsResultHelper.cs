/*
 * Maps raw native result codes onto ThreatProtectionAppAnalyticsResult.
 */
using BrareVan.FendaTo.ThreatProtectionApp.Enums;
using System;

namespace BrareVan.FendaTo.ThreatProtectionApp.Internal
{
    internal static class AnalyticsResultHelper
    {
        public static ThreatProtectionAppAnalyticsResult ParseResult(uint libResponse)
        {
            // For example, 8 becomes SendError, while 7 has no enum member and becomes Unknown.
            return Enum.IsDefined(typeof(ThreatProtectionAppAnalyticsResult), (int)libResponse) ? (ThreatProtectionAppAnalyticsResult)libResponse : ThreatProtectionAppAnalyticsResult.Unknown;
        }
    }
}
