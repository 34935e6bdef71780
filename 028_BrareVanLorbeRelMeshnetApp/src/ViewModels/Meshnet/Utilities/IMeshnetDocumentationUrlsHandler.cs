using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Utilities;

/// <summary>
/// Handles navigation to external Meshnet documentation and support pages.
/// </summary>
internal interface IMeshnetDocumentationUrlsHandler
{
    /// <summary>
    /// Opens the "How to share a file" support article.
    /// </summary>
    Task OpenHowToShareFilePage();

    /// <summary>
    /// Opens the page describing the benefits of sharing files with Meshnet.
    /// </summary>
    Task OpenBenefitsOfSharingFilesPage();

    /// <summary>
    /// Opens the information page explaining what Meshnet traffic routing is.
    /// </summary>
    Task OpenWhatTrafficRoutingPage();

    /// <summary>
    /// Opens the page describing how to use Meshnet traffic routing.
    /// </summary>
    Task OpenHowToUseRoutingTrafficPage();

    /// <summary>
    /// Opens the generic support page for linking external devices via Meshnet.
    /// </summary>
    Task OpenLinkingExternalDevicePage();

    /// <summary>
    /// Opens the support article about how to link devices with Meshnet.
    /// </summary>
    Task OpenMeshnetDeviceLinkingPage();

    /// <summary>
    /// Opens the support article about linking external devices.
    /// </summary>
    Task OpenLinkingExternalDevicesPage();

    /// <summary>
    /// Opens the Meshnet remote access permission help page.
    /// </summary>
    Task OpenMeshnetRemoteAccessPermissionPage();

    /// <summary>
    /// Opens the Meshnet local network access permission help page.
    /// </summary>
    Task OpenMeshnetLocalNetworkAccessPermissionPage();

    /// <summary>
    /// Opens the Meshnet traffic routing permission help page.
    /// </summary>
    Task OpenMeshnetTrafficRoutingPermissionPage();

    /// <summary>
    /// Opens the Meshnet file sharing permission help page.
    /// </summary>
    Task OpenMeshnetFileSharingPermissionPage();

    /// <summary>
    /// Opens the main Meshnet documentation landing page.
    /// </summary>
    Task OpenMeshnetDocumentationPage();

    /// <summary>
    /// Opens the legal page describing remote access to files and media.
    /// </summary>
    Task OpenRemoteFilesAndMediaAccessPage();

    /// <summary>
    /// Opens the Terms of Service page.
    /// </summary>
    Task OpenTermsOfServicePage();

    /// <summary>
    /// Opens the Privacy Policy page.
    /// </summary>
    Task OpenPrivacyPolicyPage();
}
