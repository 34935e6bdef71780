/*
 * Adds three view commands and user-journey logging to the base deprecated-feature screen, whose
 * update state and user action are defined by that base. The update command's enablement follows
 * IsUpdatingInProgress through the PropertyChanged hook wired in the constructor.
 */
using System;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Monitor.Data;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.LorbeRel.Shell.Abstractions.Main;
using BrareVan.UI.Commands;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Updates;

namespace BrareVan.LorbeRel.Monitor.ViewModels;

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
        ILogger<DeprecatedViewModel> logger)
        : base(appUpdateChecker, eventFacade)
    {
        _logger = logger;
        _remoteConfig = remoteConfig;

        // The update button is disabled while an update runs; the command only re-checks this when
        // NotifyCanExecuteChanged is raised by the hook below.
        UpdateApplicationCommand = commandFactory.Create(nameof(UpdateApplication), _ => UpdateApplication(),
            () => !IsUpdatingInProgress);
        ExecuteUserActionCommand = commandFactory.Create(nameof(ExecuteUserAction), _ => ExecuteUserAction());
        // The download URL is read from CurrentValue on each click, so a remote config change
        // takes effect without rebuilding the command.
        OpenDownloadPageCommand = commandFactory.Create(nameof(OpenDownloadPageCommand),
            _ => browser.Open(_remoteConfig.CurrentValue.MonitorDeprecatedDownloadAppUrl));

        // Without this hook the update button would keep the enablement it had when last queried.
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
        // The click is logged before the base update starts, so it is recorded even if the update
        // fails.
        _logger.LogUserJourneyEvent("InstallUpdateClicked");
        await base.UpdateApplication();
    }
}
