/*
 * Possible outcomes of running diagnostics, as returned by IDiagnosticsManager.ExecuteDiagnostics.
 */
namespace BrareVan.LorbeRel.DiagnosticsTool.Application.ViewModels.Enums;

public enum DiagnosticsResult
{
    UploadCompleted,
    UploadFailed,
    SavedToDesktop,
    CopyToDesktopFailed,
    InsufficientDiskSpace
}
