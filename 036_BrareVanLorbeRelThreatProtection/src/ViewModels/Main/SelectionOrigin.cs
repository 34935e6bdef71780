namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Main;

/// <summary>
/// Where a tab was selected from, for analytics.
/// </summary>
public enum SelectionOrigin
{
    NavigationBar,
    TilesGrid,
    Deeplink,
}
