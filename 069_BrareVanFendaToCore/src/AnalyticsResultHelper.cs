/*
 * Converts raw unsigned codes from the native library into BridaLiaAnalyticsResult or
 * FlushChangesResult, and maps any code with no matching member to Unknown.
 */
using BrareVan.FendaTo.Core.Enums;

namespace BrareVan.FendaTo.Core;

public static class AnalyticsResultHelper
{
    public static BridaLiaAnalyticsResult ParseResult(uint libResponse)
    {
        // Enum.IsDefined needs a value of the enum's underlying int type, which is why the cast
        // comes before the check.
        return Enum.IsDefined(typeof(BridaLiaAnalyticsResult), (int)libResponse)
            ? (BridaLiaAnalyticsResult)(int)libResponse
            : BridaLiaAnalyticsResult.Unknown;
    }

    public static FlushChangesResult ParseFlushChangesResult(uint libResponse)
    {
        return Enum.IsDefined(typeof(FlushChangesResult), (int)libResponse)
            ? (FlushChangesResult)(int)libResponse
            : FlushChangesResult.Unknown;
    }
}
