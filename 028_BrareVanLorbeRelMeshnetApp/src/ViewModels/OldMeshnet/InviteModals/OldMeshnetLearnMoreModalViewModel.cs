/*
 * Backs a modal that logs a user-journey event and opens the device-linking documentation page, or
 * logs a close event and asks its Caliburn.Micro conductor to close it.
 */
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Utilities;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.OldMeshnet.InviteModals;

internal class OldMeshnetLearnMoreModalViewModel(
    IMeshnetDocumentationUrlsHandler documentationUrlsHandler,
    ILogger<OldMeshnetLearnMoreModalViewModel> logger) : Screen
{
    public async Task OpenLearnMorePage()
    {
        logger.LogUserJourneyEvent(nameof(UserJourney.LinkedDeviceLearnMoreHyperlinkClicked));
        await documentationUrlsHandler.OpenMeshnetDeviceLinkingPage();
    }

    public async Task Close()
    {
        logger.LogUserJourneyEvent(nameof(UserJourney.LinkYourOwnDevicePopUpCloseClicked));

        // The close event is logged before TryCloseAsync, so it is recorded even if the conductor
        // refuses to close.
        await TryCloseAsync();
    }
}
