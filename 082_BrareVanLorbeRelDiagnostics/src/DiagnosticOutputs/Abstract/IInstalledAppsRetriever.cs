/*
 * Each method adds entries to a list the caller passes in, so one list can gather results from all
 * three sources.
 */
namespace BrareVan.LorbeRel.Diagnostics.DiagnosticOutputs.Abstract;

public interface IInstalledAppsRetriever
{
    void AddAppsFromRegistry(List<string> allApps);

    void AddAppsFromWmic(List<string> allApps);

    void AddAppsFromMsi(List<string> allApps);
}
