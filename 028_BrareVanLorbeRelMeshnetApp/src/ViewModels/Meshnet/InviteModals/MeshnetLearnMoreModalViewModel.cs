/*
 * Backs a modal about device linking with two actions: opening the device-linking documentation
 * page through the documentation URL handler, and closing the screen. Each action logs its own
 * user-journey event before doing its work.
 */
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Common.Attributes;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Utilities;

namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.InviteModals;

[ExcludeFromCodeCoverage(Justification = AttributeJustification.UiComponent)]
internal class MeshnetLearnMoreModalViewModel : Screen
{
    private readonly IMeshnetDocumentationUrlsHandler _documentationUrlsHandler;
    private readonly ILogger<MeshnetLearnMoreModalViewModel> _logger;

    public MeshnetLearnMoreModalViewModel(
        IMeshnetDocumentationUrlsHandler documentationUrlsHandler,
        ILogger<MeshnetLearnMoreModalViewModel> logger)
    {
        _documentationUrlsHandler = documentationUrlsHandler;
        _logger = logger;
    }

    /// <summary>
    /// Logging comes first, so the click is recorded even if opening the page throws.
    /// </summary>
    public async Task OpenLearnMorePage()
    {
        _logger.LogUserJourneyEvent("LinkedDeviceLearnMoreHyperlinkClicked");
        await _documentationUrlsHandler.OpenMeshnetDeviceLinkingPage();
    }

    public async Task Close()
    {
        _logger.LogUserJourneyEvent("LinkYourOwnDevicePopUpCloseClicked");
        await TryCloseAsync();
    }
}
