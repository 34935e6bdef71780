/*
 * Fallback icon state: an under-construction icon in the inactive state, with the VPN connected
 * and disconnected icon types set as its active and inactive looks.
 */
using BrareVan.LorbeRel.Shell.Abstractions.Main;
using BrareVan.LorbeRel.Shell.Abstractions.Main.IconState;
using RalsaFen.Controls.Controls.Icons;

namespace BrareVan.LorbeRel.Shell.Main.ViewModels.DefaultStates;

internal class DefaultIconState : BasePropertyChanged, IIconState
{
    public Abstractions.Main.IconState.Icon Icon { get; } = new()
    {
        Type = IconTypes.UnderConstruction,
        State = RalsaFen.Controls.Controls.State.Inactive,
        Active = BrareVan.UI.Aurora.Controls.Controls.Icons.IconTypes.VpnConnected,
        Inactive = BrareVan.UI.Aurora.Controls.Controls.Icons.IconTypes.VpnDisconnected
    };
}
