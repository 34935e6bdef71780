using LorbeRel.Core.Models.UcpDarkWebMonitor;
using LorbeRel.Core.Models.Vpn;

namespace LorbeRel.Core.Models.Settings;

/// <summary>
/// The app's saved settings, read and changed through IAppSettingsManager.
/// </summary>
public class SettingsDto
{
    public VpnProtocol VpnProtocol { get; set; }

    public bool OnboardingCompleted { get; set; }

    public bool UcpDarkWebMonitorEnabled { get; set; }

    public DarkWebMonitorEnabledMetaState? UcpDarkWebMonitorEnabledMetaState { get; set; }
}
