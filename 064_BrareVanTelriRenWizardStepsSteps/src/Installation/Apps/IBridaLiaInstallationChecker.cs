/*
 * Abstraction that reports, as a boolean, whether BridaLia is installed.
 */
namespace BrareVan.TelriRen.WizardSteps.Steps.Installation.Apps
{
    internal interface IBridaLiaInstallationChecker
    {
        bool IsBridaLiaInstalled();
    }
}
