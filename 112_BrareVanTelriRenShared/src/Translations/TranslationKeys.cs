namespace BrareVan.TelriRen.Shared.Translations;

/// <summary>
/// Names of the entries in Properties/Translations.resx.
/// </summary>
public enum TranslationKeys
{
    Cancel,
    Next,
    Install,
    Retry,
    InstallationView_Progress,
    Installer_CloseActionButton,
    Installer_LaunchLorbeRelActionButton,
    Installer_InstallationFinished_DownloadedForText,
    Installer_InstallationFinished_Failed_InstallationResultText,
    Installer_InstallationFinished_Success_InstallationResultText,
    Installer_InstallationFinished_YouCanNowUse,
    Installer_ProductInstallationCard_ToastMessageFail,
    Installer_ProductInstallationCard_ToastMessageSuccess,
    LorbeRelSetup_ExtensionInstallationState,
    RalreRaSetup_ExtensionInstallationState,
    StatusVpnInstall,
    WizardInstallationRollbackInProgress,
    Installer_Welcome_Title,
    Installer_DataConsent_Information,
    Installer_DataConsent_Analytics,
    Installer_DataConsent_PrivacyPolicy,
    Installer_DataConsent_TermsOfService,
    Installer_DataConsent_Back,
    Installer_DataConsent_Confirm,
    Installer_DataConsent_Customize,
    Installer_DataConsent_EssentialOnly,
    Installer_DataConsent_AcceptAll,
}
