using System.Net;
using BrareVan.Liberation.Network.FirewallV2.Interfaces;
using BrareVan.Liberation.Network.FirewallV2.Models;
using BrareVan.Liberation.Network.Native;
using BrareVan.Liberation.Network.RegistationToDi;
using Microsoft.Extensions.DependencyInjection;
using Windows.Win32.NetworkManagement.WindowsFilteringPlatform;

namespace BrareVan.Liberation.Network.Tests;

public class WfpKillSwitchTests
{
    private static IWfpRulesManager CreateRulesManager() =>
        new ServiceCollection().AddLogging().AddWfpFiltering().BuildServiceProvider().GetRequiredService<IWfpRulesManager>();

    private static RuleSettingsWithIdInterfaces Settings(string app) =>
        new(new WfpRuleDefinition("Kill switch", "test"), [app], [42UL], [IPAddress.Parse("10.8.0.1")], false);

    [Test]
    public void KillSwitch_BlocksAllButTheAllowedAppAdapterAndIp_AndDisableRemovesIt()
    {
        var rulesManager = CreateRulesManager();

        rulesManager.Apply(Settings(Environment.ProcessPath!));

        var filters = StandInWfpEngine.Filters;
        Assert.That(StandInWfpEngine.SubLayers, Is.Not.Empty);
        Assert.That(filters.Any(f => f.Action == FWP_ACTION_TYPE.FWP_ACTION_BLOCK && f.Conditions.Count == 0), Is.True);
        Assert.That(filters.Any(f => f.Action == FWP_ACTION_TYPE.FWP_ACTION_PERMIT && f.Conditions.Any(c => c.DataType == WfpConditionDataType.ByteBlob)), Is.True);
        Assert.That(filters.Any(f => f.Conditions.Any(c => c.DataType == WfpConditionDataType.UInt64 && c.NumericValue == 42UL)), Is.True);
        Assert.That(filters.Any(f => f.Conditions.Any(c => c.DataType == WfpConditionDataType.V4AddressMask && c.Address == 0x0A080001)), Is.True);
        Assert.That(filters.All(f => !f.Flags.HasFlag(FWPM_FILTER_FLAGS.FWPM_FILTER_FLAG_PERSISTENT)), Is.True);

        rulesManager.Disable();

        Assert.That(StandInWfpEngine.Filters, Is.Empty);
    }

    [Test]
    public void KillSwitch_PermitsTheWholeLoopbackRange()
    {
        var rulesManager = CreateRulesManager();

        rulesManager.Apply(Settings(Environment.ProcessPath!));

        // 127.1.2.3 is a loopback address outside 127.0.0.0/24.
        Assert.That(StandInWfpEngine.Filters.Any(f => f.Action == FWP_ACTION_TYPE.FWP_ACTION_PERMIT
            && f.Conditions.Any(c => c.DataType == WfpConditionDataType.V4AddressMask && (0x7F010203 & c.Mask) == c.Address)), Is.True);
        rulesManager.Disable();
    }

    [Test]
    public void ApplyAfterUnregister_RegistersAgain()
    {
        var rulesManager = CreateRulesManager();
        rulesManager.Apply(Settings(Environment.ProcessPath!));
        rulesManager.Unregister();

        Assert.DoesNotThrow(() => rulesManager.Apply(Settings(Environment.ProcessPath!)));
        rulesManager.Disable();
    }

    [Test]
    public void FailedApply_IsRolledBack_LeavingTheRulesInForce()
    {
        var rulesManager = CreateRulesManager();
        rulesManager.ApplyPersistent(Settings(Environment.ProcessPath!));
        var before = StandInWfpEngine.Filters.Select(f => f.FilterKey).ToHashSet();

        Assert.Throws<WfpNativeException>(() => rulesManager.Apply(Settings("/no/such/app")));

        Assert.That(StandInWfpEngine.Filters.Select(f => f.FilterKey), Is.EquivalentTo(before));
        rulesManager.Disable();
    }
}
