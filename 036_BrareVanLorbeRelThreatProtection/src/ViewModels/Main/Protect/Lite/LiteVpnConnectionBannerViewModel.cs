using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using BrareVan.LorbeRel.ThreatProtection.UI.Extensions;
using BrareVan.LorbeRel.Vpn.Contracts.Notifications;
using BrareVan.UI.Commands;

namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Main.Protect.Lite;

/// <summary>
/// Banner shown while the VPN is off (Lite protection works only over the VPN); it leads to the dashboard.
/// </summary>
public sealed class LiteVpnConnectionBannerViewModel : Screen
{
    public bool IsVisible
    {
        get;
        private set { field = value; NotifyOfPropertyChange(); }
    } = true;

    public IAsyncRelayCommand ConnectCommand { get; }

    public LiteVpnConnectionBannerViewModel(IEventTarget eventTarget, INavigator navigator, ICommandFactory commandFactory)
    {
        eventTarget.Subscribe<VpnConnectionStatePushed>(OnVpnConnectionStatePushed);
        ConnectCommand = commandFactory.Create(nameof(ConnectCommand), (CancellationToken _) => navigator.NavigateToDashboard());
    }

    private Task OnVpnConnectionStatePushed(VpnConnectionStatePushed state, CancellationToken ct)
    {
        IsVisible = !state.VpnConnected;
        return Task.CompletedTask;
    }
}
