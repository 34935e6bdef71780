/*
 * Message-box view model for the traffic-routing disclaimer. Its only behaviour is the learn-more
 * link, which logs a user-journey event and then awaits opening the traffic-routing documentation
 * page.
 */
namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.OldMeshnet.TrafficRouting;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Common.Extensions;
using global::LorbeRel.Application.ViewModels.MessageBoxes.Dialogs;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Utilities;

internal class OldMeshnetTrafficRoutingDisclaimerViewModel : BaseMessageBoxViewModel
{
    private readonly IMeshnetDocumentationUrlsHandler _documentationUrlsHandler;
    private readonly ILogger<OldMeshnetTrafficRoutingDisclaimerViewModel> _logger;
    public OldMeshnetTrafficRoutingDisclaimerViewModel(
        IMeshnetDocumentationUrlsHandler documentationUrlsHandler,
        ILogger<OldMeshnetTrafficRoutingDisclaimerViewModel> logger) 
    {
        _documentationUrlsHandler = documentationUrlsHandler;
        _logger = logger;
    }

    /// <summary>
    /// Unlike the meshnet screen's traffic-routing link, this publishes no analytics event.
    /// </summary>
    public async Task OpenWhatTrafficRoutingPage()
    {
        _logger.LogUserJourneyEvent("TrafficRoutingDisclaimerLearnMoreClicked");
        await _documentationUrlsHandler.OpenWhatTrafficRoutingPage();
    }
}
