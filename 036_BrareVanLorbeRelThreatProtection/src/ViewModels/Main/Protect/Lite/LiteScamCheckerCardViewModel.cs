using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.LorbeRel.ThreatProtection.UI.Analytics;
using BrareVan.LorbeRel.ThreatProtection.UI.Settings;
using BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Main.Protect.Pro;
using BrareVan.UI.Commands;

namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Main.Protect.Lite;

/// <summary>
/// The scam checker card of the Lite screen: the Pro card, counted under the Lite screen's name.
/// </summary>
public sealed class LiteScamCheckerCardViewModel(
    ICommandFactory commandFactory,
    IOptionsMonitor<RemoteConfig> remoteSettings,
    IBrowser browser,
    IThreatProtectionAnalytics analytics) : ProScamCheckerCardViewModel(commandFactory, remoteSettings, browser, analytics)
{
    protected override string ScreenName => "protect_screen_lite";
}
