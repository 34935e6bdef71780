using System.Threading.Tasks;
using Caliburn.Micro;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Utilities;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.MeshnetShared;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Resources;

namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.FileSharing;

/// <summary>
/// ViewModel for the mehnet disabled status.
/// </summary>
internal class FileSharingOffViewModel : Screen
{
    private readonly IMeshnetDocumentationUrlsHandler _meshnetDocumentation;
    private readonly IEventFacade _eventFacade;

    /// <summary>
    /// Gets the component responsible for mesnhet toggle.
    /// </summary>
    public MeshnetToggleComponentViewModel MeshnetToggleComponent { get; }

    /// <summary>
    /// Initializes a new instance of the <see cref="FileSharingOffViewModel"/> class.
    /// </summary>
    /// <param name="meshnetDocumentation"><see cref="IMeshnetDocumentationUrlsHandler"/> instance.</param>
    /// <param name="meshnetToggleComponent"><see cref="MeshnetToggleComponentViewModel"/> instance.</param>
    /// <param name="eventFacade"><see cref="IEventFacade"/>.</param>
    public FileSharingOffViewModel(
        IMeshnetDocumentationUrlsHandler meshnetDocumentation,
        MeshnetToggleComponentViewModel meshnetToggleComponent,
        IEventFacade eventFacade)
    {
        _meshnetDocumentation = meshnetDocumentation;
        MeshnetToggleComponent = meshnetToggleComponent;
        _eventFacade = eventFacade;
        // The toggle is conducted by this screen, so its activation and deactivation follow this
        // view model's lifecycle.
        MeshnetToggleComponent.ConductWith(this);
        MeshnetToggleComponent.Parent = this;
        MeshnetToggleComponent.Subtitle = TranslationKeys.FileSharingToggleSubtitle;
    }

    /// <summary>
    /// Opens the "What is file sharing" documentation webpage in the default browser.
    /// </summary>
    /// <returns>Task.</returns>
    public async Task WithoutLimitsHyperlink()
    {
        // Both hyperlinks open the same page; only the card tag in the analytics event tells which
        // one was clicked.
        await _eventFacade.Publish(new AnalyticsEvent(UIAnalyticItemType.Button, "learn_more", "file_sharing_view", "card1"));
        await OpenMoreAboutPage();
    }

    /// <summary>
    /// Opens the "What is file sharing" documentation webpage in the default browser.
    /// </summary>
    /// <returns>Task.</returns>
    public async Task NoQualityLossHyperlink()
    {
        await _eventFacade.Publish(new AnalyticsEvent(UIAnalyticItemType.Button, "learn_more", "file_sharing_view", "card2"));
        await OpenMoreAboutPage();
    }

    /// <summary>
    /// Opens the "What is file sharing" documentation webpage in the default browser.
    /// </summary>
    /// <returns>Task.</returns>
    private async Task OpenMoreAboutPage()
    {
        // Opening the page is left to the documentation handler, so this screen holds no URL
        // itself.
        await _meshnetDocumentation.OpenHowToShareFilePage();
    }
}
