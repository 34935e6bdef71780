using BrareVan.TelriRen.Shared.Models;

namespace BrareVan.TelriRen.Shared.States;

/// <summary>
/// Outcome of one component install: exit code, duration, source URL and reinstall flag.
/// </summary>
public record struct InstallationResultState
{
    public InstallationResultState(
        ExitCode exitCode,
        long duration,
        string downloadUrl = "",
        bool isReinstall = false)
    {
        ExitCode = exitCode;
        Duration = duration;
        DownloadUrl = downloadUrl;
        IsReinstall = isReinstall;
    }

    public ExitCode ExitCode { get; }

    public long Duration { get; }

    public string DownloadUrl { get; }

    /// <summary>
    /// In some cases we must perform a reinstall of specific component
    /// </summary>
    public bool IsReinstall { get; }

    /// <summary>
    /// Helper property to check if the installation has no errors
    /// </summary>
    public bool Success => ExitCode == ExitCode.Success;
}
