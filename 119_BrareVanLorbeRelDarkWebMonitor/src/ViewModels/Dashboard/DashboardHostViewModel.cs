/*
 * Switches a dashboard between an enabled and a disabled child screen, based on the dark web
 * monitor manager's current state. The host conducts both screens and keeps one of them active. It
 * chooses the active screen again when the host is activated (after asking the manager to
 * refresh), when a state-update notification arrives, and when the user or the user's status
 * changes while someone is logged in. A logout instead resets the manager and leaves the active
 * screen as it is.
 */
using System.Threading;
using System.Threading.Tasks;

using Caliburn.Micro;

using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.DarkWebMonitor.Interfaces;
using BrareVan.LorbeRel.DarkWebMonitor.Models.Notifications;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Security.Contracts.Startup;

#nullable enable

namespace BrareVan.LorbeRel.DarkWebMonitor.ViewModels.Dashboard;

public class DashboardHostViewModel : Conductor<Screen>.Collection.OneActive,
    IOnUserChange, IOnUserStatusChange,
    IUiEventHandler<DarkWebMonitorStateUpdated>
{
    private readonly EnabledViewModel _enabledViewModel;
    private readonly DisabledViewModel _disabledViewModel;
    private readonly IDarkWebMonitorManager _darkWebMonitorManager;
    private readonly ICurrentUser _currentUser;

    public DashboardHostViewModel(
        EnabledViewModel enabledViewModel,
        DisabledViewModel disabledViewModel,
        IDarkWebMonitorManager darkWebMonitorManager,
        ICurrentUser currentUser)
    {
        _enabledViewModel = enabledViewModel;
        _disabledViewModel = disabledViewModel;
        _darkWebMonitorManager = darkWebMonitorManager;
        _currentUser = currentUser;
    }

    public async Task Handle(DarkWebMonitorStateUpdated notification, CancellationToken cancellationToken)
    {
        await ActivateCurrentStateView(cancellationToken);
    }

    /// <summary>
    /// The user argument is not read here or in OnUserStatusChanged; both user events decide from
    /// ICurrentUser alone.
    /// </summary>
    public async Task OnUserChanged(User? user, CancellationToken cancellationToken)
    {
        await OnUserStatusChanged(user, cancellationToken);
    }

    public async Task OnUserStatusChanged(User? user, CancellationToken cancellationToken)
    {
        if (_currentUser.IsLoggedIn())
        {
            await ActivateCurrentStateView(cancellationToken);
            return;
        }

        await _darkWebMonitorManager.Reset();
    }

    protected override Task OnInitializeAsync(CancellationToken cancellationToken)
    {
        // Ties both child screens to this host's Caliburn.Micro lifecycle, so they follow its
        // activation, deactivation and closing.
        _enabledViewModel.ConductWith(this);
        _disabledViewModel.ConductWith(this);
        return base.OnInitializeAsync(cancellationToken);
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // Base activation runs first, then the state is refreshed, so the screen choice below
        // reads fresh data.
        await base.OnActivateAsync(cancellationToken);
        await _darkWebMonitorManager.TryRefreshState();
        await ActivateCurrentStateView(cancellationToken);
    }

    private async Task ActivateCurrentStateView(CancellationToken cancellationToken)
    {
        // Only an EffectiveIsEnabled of exactly true picks the enabled screen; any other value
        // picks the disabled one. In this one-active collection conductor, ActivateItemAsync
        // deactivates whichever screen was active before.
        await ActivateItemAsync(
            _darkWebMonitorManager.CurrentState.EffectiveIsEnabled == true
                ? _enabledViewModel
                : _disabledViewModel, cancellationToken);
    }
}
