using LorbeRel.Core.Models.Vpn;

namespace LorbeRel.Core.Models.Analytics;

public class ConnectAnalyticsData
{
    public ConnectOrigin Origin { get; set; }

    public string? AnalyticsSource { get; set; }

    public string? CustomAnalyticName { get; set; }

    public bool ConnectionFromPause { get; set; }

    public bool AutoPause { get; set; }

    public TimeSpan PauseInitialDuration { get; set; }

    public DisconnectAnalyticsData? DisconnectAnalyticsData { get; set; }

    public RetryAnalytic? RetryAnalytic { get; set; }

    public VpnProtocol[] RetrySequence { get; set; } = [];
}
