/*
 * State an installation view exposes: an optional progress label key, a settable integer progress,
 * a rollback flag and read-only percentage text.
 */
using BrareVan.TelriRen.Shared.Translations;

namespace BrareVan.TelriRen.WizardSteps.Steps.Installation
{
    internal interface IInstallationViewModel
    {
        TranslationKeys? InstallationProgressLabel { get; set; }
        int Progress { get; set; }
        bool IsRollingBack { get; set; }
        string ProgressInPercentageText { get; }
    }
}
