/*
 * Concrete deprecated-feature screen for the dark web monitor. It exposes the base update flow and
 * the user action as two async commands for the view, logs a user-journey event before each update
 * attempt, and supplies the "needs update" subtitle both at start and after a language change.
 */
using System;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.DarkWebMonitor.Enums;
using BrareVan.UI.Commands;
using BrareVan.UI.Localization.Extensions;
using BrareVan.UI.Localization.Interfaces;
using LorbeRel.Core.Updates;

namespace BrareVan.LorbeRel.DarkWebMonitor.ViewModels;

internal class DeprecatedViewModel : BaseFeatureDeprecatedViewModel
{
    private readonly ILogger<DeprecatedViewModel> _logger;

    public DeprecatedViewModel(
        IAppUpdateChecker appUpdateChecker,
        IEventFacade eventFacade,
        ITranslationProvider translationProvider,
        ICommandFactory commandFactory,
        ILogger<DeprecatedViewModel> logger)
        : base(appUpdateChecker, eventFacade, translationProvider)
    {
        _logger = logger;

        // The command parameter is ignored; each command just calls the matching method.
        UpdateApplicationCommand = commandFactory.Create(
            nameof(UpdateApplication),
            _ => UpdateApplication());

        ExecuteUserActionCommand = commandFactory.Create(
            nameof(ExecuteUserAction),
            _ => ExecuteUserAction());
    }

    public IAsyncRelayCommand UpdateApplicationCommand { get; }

    public IAsyncRelayCommand ExecuteUserActionCommand { get; }

    /// <summary>
    /// Logs the click first, so the journey event is recorded even if the update call later fails.
    /// </summary>
    public override async Task UpdateApplication()
    {
        _logger.LogUserJourneyEvent("InstallUpdateClicked");
        await base.UpdateApplication();
    }

    protected override string InitialSubHeaderText =>
        DarkWebMonitorTranslationKeys.DarkWebMonitorNeedsUpdateSubtitle.GetEnumValue();

    /// <summary>
    /// Looks up the same subtitle key again so the shown text follows the newly selected language.
    /// </summary>
    protected override void HandleLanguageChanged(object sender, EventArgs e) =>
        SubHeaderText = DarkWebMonitorTranslationKeys.DarkWebMonitorNeedsUpdateSubtitle.GetEnumValue();
}
