namespace BrareVan.LorbeRel.ThreatProtection.UI.FileProtection.SystemScan;

public interface ISystemScanInProgressNotifier
{
    void OnCardShown();
    void OnCardHidden();
}
