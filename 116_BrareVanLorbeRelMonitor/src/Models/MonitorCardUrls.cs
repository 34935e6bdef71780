namespace BrareVan.LorbeRel.Monitor.Models;

/// <summary>
/// Per-card URL configuration pulled from app-config.
/// </summary>
public class MonitorCardUrls
{
    /// <summary>
    /// Each URL defaults to empty, so a card missing from app-config gets empty links instead of
    /// null.
    /// </summary>
    public string ManageUrl { get; set; } = string.Empty;
    public string DarkWebAlertsUrl { get; set; } = string.Empty;
    public string TransactionAlertsUrl { get; set; } = string.Empty;
    public string CombinedAlertsUrl { get; set; } = string.Empty;
}
