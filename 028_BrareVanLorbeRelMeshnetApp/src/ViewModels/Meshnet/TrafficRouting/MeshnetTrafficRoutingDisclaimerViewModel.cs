/*
 * Message box view model for the traffic routing disclaimer. Its only action logs a user-journey
 * event and then opens the documentation page about traffic routing.
 */
using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Utilities;
using LorbeRel.Application.ViewModels.MessageBoxes.Dialogs;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.TrafficRouting;

internal class MeshnetTrafficRoutingDisclaimerViewModel : BaseMessageBoxViewModel
{
    private readonly IMeshnetDocumentationUrlsHandler _documentationUrlsHandler;
    private readonly ILogger<MeshnetTrafficRoutingDisclaimerViewModel> _logger;

    public MeshnetTrafficRoutingDisclaimerViewModel(
        IMeshnetDocumentationUrlsHandler documentationUrlsHandler,
        ILogger<MeshnetTrafficRoutingDisclaimerViewModel> logger)
    {
        _documentationUrlsHandler = documentationUrlsHandler;
        _logger = logger;
    }

    /// <summary>
    /// The event is logged before the page-opening task is awaited, so it is recorded even if
    /// opening the page fails.
    /// </summary>
    public async Task OpenWhatTrafficRoutingPage()
    {
        _logger.LogUserJourneyEvent("TrafficRoutingDisclaimerLearnMoreClicked");
        await _documentationUrlsHandler.OpenWhatTrafficRoutingPage();
    }
}
