namespace LorbeRel.Core.Models.Analytics;

public static class ConnectOriginExtensions
{
    /// <summary>True for connects the user started; automatic reconnects and unknown origins are not reported.</summary>
    public static bool IsValidToSendAnalytics(this ConnectOrigin origin)
        => origin is not (ConnectOrigin.Unknown or ConnectOrigin.AutoConnect or ConnectOrigin.AutoReconnect
            or ConnectOrigin.ENSReconnect or ConnectOrigin.ConnectionErrorDetected
            or ConnectOrigin.AlwaysOnAutoConnectIdleTimeout or ConnectOrigin.GlsTimerDeactivated);
}
