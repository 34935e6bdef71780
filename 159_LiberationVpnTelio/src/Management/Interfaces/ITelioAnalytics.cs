using System;
using Liberation.Vpn.VPN;

namespace Liberation.Vpn.Telio.Management.Interfaces;

public interface ITelioAnalytics
{
    event EventHandler<VpnAnalyticsEventArgs>? AnalyticsEventRaised;
}
