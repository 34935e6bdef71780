namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels;

public enum FileStatusType
{
    Clean,
    FileIsSafe,
    Allowed,
    Deleted,
    FailedToDelete,
    CouldNotScan,
    Error,
}
