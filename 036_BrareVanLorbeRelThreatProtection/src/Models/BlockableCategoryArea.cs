namespace BrareVan.LorbeRel.ThreatProtection.UI.Models;

public enum BlockableCategoryArea
{
    Blocked,
    Allowed,
    File,
}
