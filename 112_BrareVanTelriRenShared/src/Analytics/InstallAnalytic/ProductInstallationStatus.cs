using BrareVan.TelriRen.Shared.Models;

namespace BrareVan.TelriRen.Shared.Analytics.InstallAnalytic;

/// <summary>
/// One component's entry in a service-quality event.
/// </summary>
public record ProductInstallationStatus(
    InstallationComponent Component,
    int Duration,
    MooseProductInstallationStatus Status,
    string DownloadUrl,
    bool IsReinstall);
