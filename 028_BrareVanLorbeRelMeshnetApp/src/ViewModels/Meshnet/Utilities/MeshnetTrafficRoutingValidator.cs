/*
 * Decides whether meshnet traffic routing may start, showing a disclaimer dialog the first time. A
 * stored flag short-circuits to true; otherwise the dialog runs. Only an Accept answer logs a
 * continue event, persists the flag and returns true. Any other result logs a cancel event and
 * returns false without storing anything, so the disclaimer appears again on the next attempt.
 */
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Interfaces;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.OldMeshnet.TrafficRouting;
using LorbeRel.Application.UIServices.Navigation.Dialog;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Utilities;
using LorbeRel.Core.Models.Settings;

namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Utilities;

internal class MeshnetTrafficRoutingValidator : IMeshnetTrafficRoutingValidator
{
    private readonly IMeshnetUserConfigStore _meshnetUserConfig;
    private readonly IDialogService _dialogService;
    private readonly IMeshnetDocumentationUrlsHandler _documentationUrlsHandler;
    private readonly ILoggerFactory _loggerFactory;
    private readonly ILogger<MeshnetTrafficRoutingValidator> _logger;

    public MeshnetTrafficRoutingValidator(
        IMeshnetUserConfigStore meshnetUserConfig,
        IDialogService dialogService,
        IMeshnetDocumentationUrlsHandler documentationUrlsHandler,
        ILoggerFactory loggerFactory)
    {
        _meshnetUserConfig = meshnetUserConfig;
        _dialogService = dialogService;
        _documentationUrlsHandler = documentationUrlsHandler;
        // The factory is kept so a typed logger can be made for each disclaimer view model the
        // method creates.
        _loggerFactory = loggerFactory;

        _logger = loggerFactory.CreateLogger<MeshnetTrafficRoutingValidator>();
    }

    public async Task<bool> CanStartTrafficRouting()
    {
        if (await _meshnetUserConfig.GetTrafficRoutingDisclaimerShown())
        {
            return true;
        }

        if (await _dialogService.ShowCustomConfirmationDialog(new OldMeshnetTrafficRoutingDisclaimerViewModel(
                    _documentationUrlsHandler,
                    _loggerFactory.CreateLogger<OldMeshnetTrafficRoutingDisclaimerViewModel>())) !=
                ConfirmationDialogResult.Accept)
        {
            _logger.LogUserJourneyEvent("TrafficRoutingDisclaimerClickedCancel");
            return false;
        }

        _logger.LogUserJourneyEvent("TrafficRoutingDisclaimerClickedContinue");
        // Set only after acceptance, so later calls skip the dialog.
        await _meshnetUserConfig.SetTrafficRoutingDisclaimerShown(true);
        return true;
    }
}
