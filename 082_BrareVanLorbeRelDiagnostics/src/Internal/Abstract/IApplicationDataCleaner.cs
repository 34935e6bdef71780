/*
 * Declares three deletions, each given the folder path to act on: app data, service data and
 * diagnostics reports.
 */
namespace BrareVan.LorbeRel.Diagnostics.Internal.Abstract;

public interface IApplicationDataCleaner
{
    void DeleteAppData(string localAppDataFolder);
    void DeleteServiceData(string serviceDataFolder);
    void DeleteDiagnosticsReports(string diagnosticsReportsFolder);
}
