/*
 * Queries describing installation results: whether LorbeRel and each extension were selected or
 * installed, whether the BridaLia result is visible, and which texts or translation keys to show.
 */
using BrareVan.TelriRen.Shared.Translations;

namespace BrareVan.TelriRen.WizardSteps.Steps.InstallationFinished;

internal interface IInstallationResultFinalizer
{
    bool IsLorbeRelInstalled();
    bool IsBridaLiaInstallationResultVisible();
    bool IsLorbeRelExtensionSelected();
    bool IsRalreRaExtensionSelected();
    bool IsLorbeRelExtensionInstalled();
    bool IsRalreRaExtensionInstalled();
    TranslationKeys GetBridaLiaTextKey();
    string GetLorbeRelExtensionText();
    string GetRalreRaExtensionText();
    TranslationKeys GetInstallationResultTitleKey();
}
