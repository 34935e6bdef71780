/*
 * Declares two string queries: the latest installed version and a base name for diagnostics
 * archives.
 */
namespace BrareVan.LorbeRel.Diagnostics.DiagnosticOutputs.Abstract;

public interface IInstalledAppInfoProvider
{
    string ParseLatestInstalledVersion();

    string GetDiagnosticsArchiveNameBase();
}
