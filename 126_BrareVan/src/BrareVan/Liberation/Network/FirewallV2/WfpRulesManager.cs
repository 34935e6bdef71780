/*
 * Wraps the kill switch and calls its registration lazily. Each Apply or ApplyPersistent first
 * makes sure the kill switch is initialized, then unpacks the settings struct into the matching
 * overload. Named-interface settings go to the overloads that resolve names, and ID settings go to
 * the ones that take LUIDs. The _initialized flag links the calls: Unregister clears it so the
 * next apply registers again, while Disable leaves it set. Dispose is passed straight through to
 * the kill switch.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Win32;
using BrareVan.Liberation.Network.Firewall.WFP;
using BrareVan.Liberation.Network.FirewallV2.Components;
using BrareVan.Liberation.Network.FirewallV2.Engine;
using BrareVan.Liberation.Network.FirewallV2.Interfaces;
using BrareVan.Liberation.Network.FirewallV2.Models;
using BrareVan.Liberation.Network.FirewallV2.NativeWrappers.Wrappers;
using System;
using System.Net.Sockets;
using Windows.Win32.Foundation;
using Windows.Win32.NetworkManagement.WindowsFilteringPlatform;

namespace BrareVan.Liberation.Network.FirewallV2;

internal class WfpRulesManager : IWfpRulesManager, IDisposable
{
    /// <summary>
    /// True after a successful lazy registration through InitializeKillSwitch; only Unregister sets
    /// it back to false.
    /// </summary>
    private bool _initialized;

    private readonly IWfpLeakBlockAndKillSwitch _killSwitch;

    public WfpRulesManager(IWfpLeakBlockAndKillSwitch killSwitch)
    {
        _killSwitch = killSwitch;
    }

    /// <summary>
    /// Calls the kill switch directly without setting _initialized, so the next Apply still calls
    /// Initialize again.
    /// </summary>
    public void Initialize()
    {
        _killSwitch.Initialize();
    }

    /// <summary>
    /// Registration is ensured before the rules are sent. If Initialize throws, the flag stays
    /// false and nothing is applied.
    /// </summary>
    public void Apply(RuleSettingsWithNamedInterfaces ruleSettings)
    {
        InitializeKillSwitch();

        _killSwitch.Apply(
            ruleSettings.Definition,
            ruleSettings.WhitelistedAppsExecutables,
            ruleSettings.WhitelistedInterfacesInfo,
            ruleSettings.WhitelistedIps,
            ruleSettings.AllowIncomingConnections);
    }

    public void Apply(RuleSettingsWithIdInterfaces ruleSettings)
    {
        InitializeKillSwitch();

        _killSwitch.Apply(
            ruleSettings.Definition,
            ruleSettings.WhitelistedAppsExecutables,
            ruleSettings.WhitelistedInterfaceLuids,
            ruleSettings.WhitelistedIps,
            ruleSettings.AllowIncomingConnections);
    }

    /// <summary>
    /// Same lazy registration as Apply, then the persistent overload that takes interface names.
    /// </summary>
    public void ApplyPersistent(RuleSettingsWithNamedInterfaces ruleSettings)
    {
        InitializeKillSwitch();

        _killSwitch.ApplyPersistent(
            ruleSettings.Definition,
            ruleSettings.WhitelistedAppsExecutables,
            ruleSettings.WhitelistedInterfacesInfo,
            ruleSettings.WhitelistedIps,
            ruleSettings.AllowIncomingConnections);
    }

    public void ApplyPersistent(RuleSettingsWithIdInterfaces ruleSettings)
    {
        InitializeKillSwitch();

        _killSwitch.ApplyPersistent(
            ruleSettings.Definition,
            ruleSettings.WhitelistedAppsExecutables,
            ruleSettings.WhitelistedInterfaceLuids,
            ruleSettings.WhitelistedIps,
            ruleSettings.AllowIncomingConnections);
    }

    /// <summary>
    /// Disable does not reset _initialized; Unregister does, so the next Apply registers again.
    /// </summary>
    public void Disable()
    {
        _killSwitch.Disable();
    }

    public void Unregister()
    {
        _killSwitch.Unregister();
        // Cleared only after Unregister returns, so if it throws the flag stays true and later
        // applies skip registration.
        _initialized = false;
    }

    public void Dispose()
    {
        // Only forwards disposal; _initialized is left as it is.
        _killSwitch.Dispose();
    }

    /// <summary>
    /// Only the first Apply after construction or Unregister registers with the engine. The flag
    /// is not thread-safe, so concurrent first calls can both register.
    /// </summary>
    private void InitializeKillSwitch()
    {
        if (_initialized)
        {
            return;
        }

        // The flag is set only after Initialize returns, so a failed registration is tried again
        // on the next apply.
        _killSwitch.Initialize();

        _initialized = true;
    }
}
