/*
 * Reads the version string of a downloaded LorbeRel setup file at a path.
 */
namespace BrareVan.TelriRen.WizardSteps.Steps.Installation.ErrorReporting;

internal interface IFileVersionProvider
{
    string GetDownloadedLorbeRelSetupVersion(string path);
}
