/*
 * default(MonitorBannerAction) is OpenUrl, not None, because OpenUrl is first.
 */
namespace BrareVan.LorbeRel.Monitor.Enums;

public enum MonitorBannerAction
{
    OpenUrl,
    EnableMonitoring,
    Refetch,
    None,
}
