namespace BrareVan.TelriRen.Shared.Analytics.InstallAnalytic;

public enum MooseProductInstallationStatus
{
    pending,
    Success,
    AbortedByDeveloper,
    FailDevice,
}
