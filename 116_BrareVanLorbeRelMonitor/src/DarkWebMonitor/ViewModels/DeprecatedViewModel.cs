/*
 * Concrete deprecated-feature screen that wraps the base update flow in three commands for the
 * view: start the update, run the action the updater asked for, and open the download page from
 * remote config. The update command is disabled while an update is in progress. A PropertyChanged
 * hook re-queries the command whenever IsUpdatingInProgress changes, so that state stays current.
 * The UpdateApplication override logs a user-journey event before it delegates to the base flow.
 */
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.UI.Commands;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Updates;

namespace BrareVan.LorbeRel.Monitor.DarkWebMonitor.ViewModels;

internal class DeprecatedViewModel : BaseFeatureDeprecatedViewModel
{
    private readonly ILogger<DeprecatedViewModel> _logger;
    private readonly IOptionsMonitor<RemoteConfigDto> _remoteConfig;

    public DeprecatedViewModel(
        IAppUpdateChecker appUpdateChecker,
        IEventFacade eventFacade,
        ICommandFactory commandFactory,
        IBrowser browser,
        IOptionsMonitor<RemoteConfigDto> remoteConfig,
        ILogger<DeprecatedViewModel> logger
    )
        : base(appUpdateChecker, eventFacade)
    {
        _logger = logger;
        _remoteConfig = remoteConfig;
        // The can-execute predicate reads IsUpdatingInProgress, so a second click during a running
        // update is refused.
        UpdateApplicationCommand = commandFactory.Create("UpdateApplication", _ => UpdateApplication(), () => !IsUpdatingInProgress);
        ExecuteUserActionCommand = commandFactory.Create("ExecuteUserAction", _ => ExecuteUserAction());
        OpenDownloadPageCommand = commandFactory.Create(
            "OpenDownloadPageCommand",
            _ => browser.Open(_remoteConfig.CurrentValue.MonitorDeprecatedDownloadAppUrl)
        );

        // Without this hook, bound buttons would keep the can-execute result from their last query
        // and stay enabled or disabled after the progress flag changes.
        PropertyChanged += (_, args) =>
        {
            if (args.PropertyName == nameof(IsUpdatingInProgress))
            {
                UpdateApplicationCommand.NotifyCanExecuteChanged();
            }
        };
    }

    public IAsyncRelayCommand UpdateApplicationCommand { get; }
    public IAsyncRelayCommand ExecuteUserActionCommand { get; }
    public IAsyncRelayCommand OpenDownloadPageCommand { get; }

    public override async Task UpdateApplication()
    {
        // Logged before delegating, so the event is recorded even if the update call throws.
        _logger.LogUserJourneyEvent("InstallUpdateClicked");

        await base.UpdateApplication();
    }
}
