/*
 * Decides whether the user may proceed past the Meshnet safety basics prompt and records the
 * acceptance in the user config store. UserAcceptedSafetyBasics returns true at once when the
 * redesign flag is off or the store already holds an acceptance. Otherwise it shows a confirmation
 * dialog, and on Accept it only marks the acceptance as pending in memory.
 * SaveAcceptedSafetyBasics must be called afterwards to persist it; until then, every further call
 * shows the dialog again.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Modals;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Utilities;
using LorbeRel.Application.UIServices.Navigation.Dialog;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Interfaces;
using BrareVan.LorbeRel.Meshnet.Contracts.Settings;
using BrareVan.UI.Commands;
using LorbeRel.Core.Models.Settings;

namespace BrareVan.LorbeRel.Meshnet.App.UIServices.Meshnet.SafetyBasics;

internal class MeshnetSafetyBasicsResolver : IMeshnetSafetyBasicsResolver
{
    private readonly IMeshnetUserConfigStore _meshnetUserConfig;
    private readonly IDialogService _dialogService;
    private readonly IMeshnetDocumentationUrlsHandler _documentationUrlsHandler;
    private readonly ICommandFactory _commandFactory;
    private readonly IOptionsMonitor<MeshnetFeatureConfig> _meshnetFeatureConfig;
    private readonly ILoggerFactory _loggerFactory;
    private readonly ILogger<MeshnetSafetyBasicsResolver> _logger;

    /// <summary>
    /// Set by an accepted dialog and cleared once the store write completes. It lives only in this
    /// instance, so the acceptance is lost if SaveAcceptedSafetyBasics is never called.
    /// </summary>
    private bool _isAcceptancePending;

    public MeshnetSafetyBasicsResolver(
        IMeshnetUserConfigStore meshnetUserConfig,
        IDialogService dialogService,
        IMeshnetDocumentationUrlsHandler documentationUrlsHandler,
        ICommandFactory commandFactory,
        IOptionsMonitor<MeshnetFeatureConfig> meshnetFeatureConfig,
        ILoggerFactory loggerFactory)
    {
        _meshnetUserConfig = meshnetUserConfig;
        _dialogService = dialogService;
        _documentationUrlsHandler = documentationUrlsHandler;
        _commandFactory = commandFactory;
        _meshnetFeatureConfig = meshnetFeatureConfig;
        _loggerFactory = loggerFactory;
        _logger = _loggerFactory.CreateLogger<MeshnetSafetyBasicsResolver>();
    }

    public async Task<bool> UserAcceptedSafetyBasics()
    {
        // With the redesign flag off, the prompt is skipped entirely and nothing is ever stored.
        if (!_meshnetFeatureConfig.CurrentValue.IsMeshnetRedesignEnabled)
        {
            return true;
        }

        if (await _meshnetUserConfig.GetSafetyBasicsAccepted())
        {
            return true;
        }

        _logger.LogInformation("Meshnet safety basics shown");

        var viewModel = new MeshnetSafetyBasicsModalViewModel(
            _documentationUrlsHandler,
            _commandFactory,
            _loggerFactory.CreateLogger<MeshnetSafetyBasicsModalViewModel>());

        var result = await _dialogService.ShowCustomConfirmationDialog(viewModel);
        if (result != ConfirmationDialogResult.Accept)
        {
            _logger.LogInformation("Meshnet safety basics not accepted");
            return false;
        }

        // Nothing is persisted here; the Accept result is only remembered for
        // SaveAcceptedSafetyBasics.
        _isAcceptancePending = true;

        return true;
    }

    public async Task SaveAcceptedSafetyBasics()
    {
        // Without a prior accepted dialog this is a no-op, so it writes nothing when the store
        // already held an acceptance.
        if (!_isAcceptancePending)
        {
            return;
        }

        // The flag is cleared only after the write returns, so if SetSafetyBasicsAccepted throws,
        // the acceptance stays pending for a later save.
        await _meshnetUserConfig.SetSafetyBasicsAccepted(true);
        _isAcceptancePending = false;

        _logger.LogInformation("Meshnet safety basics acceptance saved");
    }
}
