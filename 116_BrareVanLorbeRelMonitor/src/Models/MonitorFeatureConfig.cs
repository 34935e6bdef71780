namespace BrareVan.LorbeRel.Monitor.Models;

/// <summary>
/// Runtime rollout switches for the Monitor integration.
/// </summary>
public class MonitorFeatureConfig
{
    /// <summary>
    /// Master switch for showing Monitor. Defaults to <c>true</c>.
    /// </summary>
    public bool IsMonitorPillarEnabled { get; set; } = true;

    /// <summary>
    /// Defaults to true like the master switch, so both zones show unless config turns them off.
    /// </summary>
    public bool IsMonitorProductsZoneEnabled { get; set; } = true;

    /// <summary>
    /// Controls whether the "Digital Footprint" entry point is available.
    /// </summary>
    public bool IsDigitalFootprintEnabled { get; set; } = false;

    /// <summary>
    /// Absolute URL of the Digital Footprint web page.
    /// </summary>
    public string DigitalFootprintUrl { get; set; }
        = "https://account.example/monitor/digital-footprint/?utm_medium=app&utm_source=lorberel-windows&utm_campaign=monitor-report_{state}&nm=app&ns=lorberel-windows&nc=monitor-report_{state}&trusted_pass_token={token}&owner_id=lorberel";
}
