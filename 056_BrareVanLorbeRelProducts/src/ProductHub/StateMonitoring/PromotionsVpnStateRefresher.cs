/*
 * Refreshes promotions when the VPN reaches Connected or Disconnected, if a product setting allows
 * it. Handle runs for each VpnConnectionStateChanged notification, checks the setting and the new
 * state, then awaits the provider's refresh.
 */
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Products.Api.Interfaces;
using BrareVan.LorbeRel.Products.Models;
using BrareVan.LorbeRel.Vpn.Contracts.Notifications;
using LorbeRel.Core.Models.Vpn;

namespace BrareVan.LorbeRel.Products.ProductHub.StateMonitoring;

internal class PromotionsVpnStateRefresher : IEventHandler<VpnConnectionStateChanged>
{
    private readonly IPromotionProvider _promotionProvider;
    private readonly IOptionsMonitor<ProductSettings> _productSettings;

    public PromotionsVpnStateRefresher(IPromotionProvider promotionProvider, IOptionsMonitor<ProductSettings> productSettings)
    {
        _promotionProvider = promotionProvider;
        _productSettings = productSettings;
    }

    public async Task Handle(VpnConnectionStateChanged notification, CancellationToken cancellationToken)
    {
        // CurrentValue is read on every event, so a reloaded setting applies to the next
        // notification.
        if (_productSettings.CurrentValue.PromotionsRefreshOnVpnStateChangeEnabled == false ||
            ChangesPublicIp(notification.State.State) == false)
        {
            return;
        }
        
        await _promotionProvider.Refresh(cancellationToken);
    }

    /// <summary>
    /// Only Connected and Disconnected return true, so any other state skips the refresh.
    /// </summary>
    private static bool ChangesPublicIp(VpnState state)
        => state is VpnState.Connected or VpnState.Disconnected;
}
