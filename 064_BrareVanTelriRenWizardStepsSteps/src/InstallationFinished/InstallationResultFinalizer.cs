/*
 * Turns the recorded installation results and the user's product selection into the flags, texts
 * and translation keys that the finished screen shows. Each per-component check looks up
 * FinishedInstallations, treats a missing entry as not installed and otherwise returns that
 * entry's Success flag. An extension counts as installed only when it was selected and at least
 * one browser entry succeeded. Extension texts join translated strings with browser names, and the
 * title key tells whether every selected product reached its installed state.
 */
using BrareVan.TelriRen.Shared.DeviceInformation;
using BrareVan.TelriRen.Shared.Localization;
using BrareVan.TelriRen.Shared.Models;
using BrareVan.TelriRen.Shared.States;
using BrareVan.TelriRen.Shared.Translations;
using BrareVan.TelriRen.WizardSteps.Steps.Installation.Apps;

namespace BrareVan.TelriRen.WizardSteps.Steps.InstallationFinished;

internal class InstallationResultFinalizer : IInstallationResultFinalizer
{
    /// <summary>
    /// Each browser name has a leading space, so it can be appended directly after the translated
    /// lead-in or after a comma.
    /// </summary>
    private const string InstalledOnFirefoxText = " Firefox";
    private const string InstalledOnChromeText = " Chrome";
    private const string InstalledOnEdgePartText = " Edge";
    private const string CommaText = ",";

    private readonly IInstallationResult _installationResult;
    private readonly ISelectedProducts _selectedProducts;
    private readonly IDeviceInformationCacheProvider _deviceInformationCacheProvider;
    private readonly IBridaLiaInstallationChecker _bridaLiaInstallationChecker;

    public InstallationResultFinalizer(
        IInstallationResult installationResult,
        ISelectedProducts selectedProducts,
        IBridaLiaInstallationChecker bridaLiaInstallationChecker,
        IDeviceInformationCacheProvider deviceInformationCacheProvider)
    {
        _installationResult = installationResult;
        _selectedProducts = selectedProducts;
        _bridaLiaInstallationChecker = bridaLiaInstallationChecker;
        _deviceInformationCacheProvider = deviceInformationCacheProvider;
    }

    public bool IsLorbeRelInstalled()
    {
        if (_installationResult.FinishedInstallations.ContainsKey(InstallationComponent.LorbeRel))
        {
            return _installationResult.FinishedInstallations[InstallationComponent.LorbeRel].Success;
        }

        return false;
    }

    /// <summary>
    /// This is true whenever a LorbeRel entry exists, whether it succeeded or failed, so the result
    /// card is shown for failures too.
    /// </summary>
    public bool IsBridaLiaInstallationResultVisible()
    {
        return _installationResult.FinishedInstallations.ContainsKey(InstallationComponent.LorbeRel);
    }

    public bool IsLorbeRelExtensionSelected()
    {
        return _selectedProducts.Products.Contains(Product.LorbeRelExtension);
    }

    public bool IsRalreRaExtensionSelected()
    {
        return _selectedProducts.Products.Contains(Product.RalreRaExtension);
    }

    /// <summary>
    /// Selection is checked first, so an extension entry that succeeded without the product being
    /// selected still gives false.
    /// </summary>
    public bool IsLorbeRelExtensionInstalled()
    {
        return IsLorbeRelExtensionSelected() && IsAnyLorbeRelExtensionsInstalled();
    }

    /// <summary>
    /// The checks short-circuit in Chrome, Edge, Firefox order, and the first browser that
    /// succeeded ends the check.
    /// </summary>
    private bool IsAnyLorbeRelExtensionsInstalled()
    {
        return IsLorbeRelExtensionInstalledOnChrome() || IsLorbeRelExtensionInstalledOnEdge() || IsLorbeRelExtensionInstalledOnFirefox();
    }

    private bool IsLorbeRelExtensionInstalledOnFirefox()
    {
        if (_installationResult.FinishedInstallations.ContainsKey(InstallationComponent.LorbeRelExtensionOnFirefox))
        {
            return _installationResult.FinishedInstallations[InstallationComponent.LorbeRelExtensionOnFirefox].Success;
        }

        return false;
    }

    private bool IsLorbeRelExtensionInstalledOnEdge()
    {
        if (_installationResult.FinishedInstallations.ContainsKey(InstallationComponent.LorbeRelExtensionOnEdge))
        {
            return _installationResult.FinishedInstallations[InstallationComponent.LorbeRelExtensionOnEdge].Success;
        }

        return false;
    }

    private bool IsLorbeRelExtensionInstalledOnChrome()
    {
        if (_installationResult.FinishedInstallations.ContainsKey(InstallationComponent.LorbeRelExtensionOnChrome))
        {
            return _installationResult.FinishedInstallations[InstallationComponent.LorbeRelExtensionOnChrome].Success;
        }

        return false;
    }

    public bool IsRalreRaExtensionInstalled()
    {
        return IsRalreRaExtensionSelected() && IsAnyRalreRaExtensionsInstalled();
    }

    private bool IsAnyRalreRaExtensionsInstalled()
    {
        return IsRalreRaExtensionInstalledOnChrome() || IsRalreRaExtensionInstalledOnEdge() || IsRalreRaExtensionInstalledOnFirefox();
    }

    private bool IsRalreRaExtensionInstalledOnFirefox()
    {
        if (_installationResult.FinishedInstallations.ContainsKey(InstallationComponent.RalreRaExtensionOnFirefox))
        {
            return _installationResult.FinishedInstallations[InstallationComponent.RalreRaExtensionOnFirefox].Success;
        }

        return false;
    }

    private bool IsRalreRaExtensionInstalledOnEdge()
    {
        if (_installationResult.FinishedInstallations.ContainsKey(InstallationComponent.RalreRaExtensionOnEdge))
        {
            return _installationResult.FinishedInstallations[InstallationComponent.RalreRaExtensionOnEdge].Success;
        }

        return false;
    }

    private bool IsRalreRaExtensionInstalledOnChrome()
    {
        if (_installationResult.FinishedInstallations.ContainsKey(InstallationComponent.RalreRaExtensionOnChrome))
        {
            return _installationResult.FinishedInstallations[InstallationComponent.RalreRaExtensionOnChrome].Success;
        }

        return false;
    }

    /// <summary>
    /// Chooses the success or failure message for the LorbeRel card from IsLorbeRelInstalled; a
    /// missing entry gives the failure key.
    /// </summary>
    public TranslationKeys GetBridaLiaTextKey()
    {
        return IsLorbeRelInstalled() ? TranslationKeys.Installer_ProductInstallationCard_ToastMessageSuccess : TranslationKeys.Installer_ProductInstallationCard_ToastMessageFail;
    }

    /// <summary>
    /// On success the flags are passed in Edge, Chrome, Firefox order to match
    /// GetExtensionSuccessText's parameters. Any other case gets the translated failure message,
    /// including when the extension was not selected.
    /// </summary>
    public string GetLorbeRelExtensionText()
    {
        return IsLorbeRelExtensionInstalled() ? GetExtensionSuccessText(IsLorbeRelExtensionInstalledOnEdge(), IsLorbeRelExtensionInstalledOnChrome(), IsLorbeRelExtensionInstalledOnFirefox()) : TranslationManagerProvider.GetSingletonManager().Translate(TranslationKeys.Installer_ProductInstallationCard_ToastMessageFail);
    }

    public string GetRalreRaExtensionText()
    {
        return IsRalreRaExtensionInstalled() ? GetExtensionSuccessText(IsRalreRaExtensionInstalledOnEdge(), IsRalreRaExtensionInstalledOnChrome(), IsRalreRaExtensionInstalledOnFirefox()) : TranslationManagerProvider.GetSingletonManager().Translate(TranslationKeys.Installer_ProductInstallationCard_ToastMessageFail);
    }

    /// <summary>
    /// The success title is used only when IsInstallationSuccessful finds no selected product that
    /// failed.
    /// </summary>
    public TranslationKeys GetInstallationResultTitleKey()
    {
        return IsInstallationSuccessful() ? TranslationKeys.Installer_InstallationFinished_Success_InstallationResultText : TranslationKeys.Installer_InstallationFinished_Failed_InstallationResultText;
    }

    /// <summary>
    /// Builds one sentence: the translated lead-in, the browser names in fixed Edge, Chrome,
    /// Firefox order separated by commas, then a period and a translated follow-up. For example,
    /// with Edge false, Chrome true and Firefox true the result is the lead-in, then " Chrome",
    /// then ", Firefox", then ". " and the follow-up text.
    /// </summary>
    private static string GetExtensionSuccessText(bool isEdgeSuccess, bool isChromeSuccess, bool isFirefoxSuccess)
    {
        var translationManager = TranslationManagerProvider.GetSingletonManager();
        // Tracks whether a browser name has been appended yet, so a comma goes only between names
        // and never right after the lead-in.
        var isThisFirstSuccessfulExtensionOccurence = true;
        var extensionSuccessText = translationManager.Translate(TranslationKeys.Installer_InstallationFinished_DownloadedForText);
        if (isEdgeSuccess)
        {
            extensionSuccessText += InstalledOnEdgePartText;
            isThisFirstSuccessfulExtensionOccurence = false;
        }

        if (isChromeSuccess)
        {
            extensionSuccessText += isThisFirstSuccessfulExtensionOccurence
                ? InstalledOnChromeText
                : CommaText + InstalledOnChromeText;
            isThisFirstSuccessfulExtensionOccurence = false;
        }

        if (isFirefoxSuccess)
        {
            extensionSuccessText += isThisFirstSuccessfulExtensionOccurence
                ? InstalledOnFirefoxText
                : CommaText + InstalledOnFirefoxText;
        }

        // If all three flags were false, the period would follow the lead-in directly. Callers
        // only get here after at least one browser succeeded.
        return extensionSuccessText + ". " + translationManager.Translate(TranslationKeys.Installer_InstallationFinished_YouCanNowUse);
    }

    /// <summary>
    /// Starts true and turns false for any selected product whose installed check fails. Products
    /// outside these three cases are ignored, and an empty selection gives true. Each break leaves
    /// only the switch, so the loop still visits every product.
    /// </summary>
    private bool IsInstallationSuccessful()
    {
        var isInstallationSuccessful = true;
        foreach (var product in _selectedProducts.Products)
        {
            switch (product)
            {
                case Product.LorbeRel when !IsLorbeRelInstalled():
                    isInstallationSuccessful = false;
                    break;

                case Product.LorbeRelExtension when !IsLorbeRelExtensionInstalled():
                    isInstallationSuccessful = false;
                    break;

                case Product.RalreRaExtension when !IsRalreRaExtensionInstalled():
                    isInstallationSuccessful = false;
                    break;
            }
        }

        return isInstallationSuccessful;
    }
}
