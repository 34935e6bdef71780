/*
 * Switches the dashboard card between an enabled child view and a disabled child view, showing one
 * at a time. The choice comes from the monitor manager's current data. It is made again on
 * activation, on each MonitorDataUpdated event and whenever a user logs in or changes. When the
 * user is logged out, the manager is reset instead, and no view switch happens on that call. Both
 * children are set to be conducted by this host during initialization, before any activation picks
 * one.
 */
using Caliburn.Micro;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Monitor.Data;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Startup;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Monitor.DarkWebMonitor.ViewModels.Dashboard;

public class DashboardHostViewModel : Conductor<Screen>.Collection.OneActive,
    IOnUserChange,
    IOnUserStatusChange,
    IUiEventHandler<MonitorDataUpdated>
{
    private readonly EnabledViewModel _enabledViewModel;
    private readonly DisabledViewModel _disabledViewModel;
    private readonly IMonitorManager _monitorManager;

    public DashboardHostViewModel(EnabledViewModel enabledViewModel,
        DisabledViewModel disabledViewModel,
        IMonitorManager monitorManager)
    {
        _enabledViewModel = enabledViewModel;
        _disabledViewModel = disabledViewModel;
        _monitorManager = monitorManager;
    }

    public async Task Handle(MonitorDataUpdated notification, CancellationToken cancellationToken)
    {
        await ActivateCurrentStateView(cancellationToken);
    }

    public async Task OnUserChanged(User user, CancellationToken cancellationToken)
    {
        // A user switch is handled exactly like a status change, so logging in as another user
        // re-evaluates the view.
        await OnUserStatusChanged(user, cancellationToken);
    }

    public async Task OnUserStatusChanged(User user, CancellationToken cancellationToken)
    {
        if (user.IsLoggedIn())
        {
            await ActivateCurrentStateView(cancellationToken);
        }
        else
        {
            // On logout only the monitor manager is reset. The active child stays as it was until
            // later data or a later login triggers a switch.
            await _monitorManager.Reset();
        }
    }

    protected override Task OnInitializeAsync(CancellationToken cancellationToken)
    {
        // Linking both children to this conductor's lifecycle here lets each one activate and
        // deactivate along with the host.
        _enabledViewModel.ConductWith(this);
        _disabledViewModel.ConductWith(this);

        return base.OnInitializeAsync(cancellationToken);
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        await base.OnActivateAsync(cancellationToken);
        // The base activation runs first so the conductor is active before a child is chosen.
        await ActivateCurrentStateView(cancellationToken);
    }

    private async Task ActivateCurrentStateView(CancellationToken cancellationToken)
    {
        var monitorData = _monitorManager.CurrentData;
        // EffectiveIsEnabled is compared with true, so both false and null choose the disabled
        // view. Only an explicit true shows the enabled one.
        await ActivateItemAsync(monitorData.EffectiveIsEnabled == true ? _enabledViewModel : _disabledViewModel, cancellationToken);
    }
}
