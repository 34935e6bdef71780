/*
 * Keeps one CalroRio transport A/B test group in the analytics testing context, in step with two
 * live options sources. OnAfterStartup applies the group once and then reapplies it on every
 * change of either source, and Dispose detaches those listeners. The group is null while CalroRio
 * UDP is disabled and otherwise follows the assigned AbGroup. The last applied value is cached, so
 * a recomputation that gives the same value makes no manager calls.
 */
namespace BrareVan.LorbeRel.Vpn.Analytics;

using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.AbTesting;
using BrareVan.LorbeRel.AbTesting.Models;
using global::LorbeRel.Core.Contracts.Interfaces.Startup;
using global::LorbeRel.Service.Contracts.Models.Settings;
using System;
using System.Threading.Tasks;

internal class CalroRioTransportAbTestGroupSetter : IAfterStartup, IDisposable
{
    private const string TcpFirstTestGroup = "calroRioTransport:tcpFirst";
    private const string UdpFirstTestGroup = "calroRioTransport:udpFirst";
    private const string ControlTestGroup = "calroRioTransport:control";

    private readonly IAnalyticsTestingManager _analyticsTestingManager;
    private readonly IOptionsMonitor<AbTestsFeatureConfig> _abTestsConfig;
    private readonly IOptionsMonitor<ConnectionFeatureConfig> _connectionFeatureConfig;
    private string? _testGroupInContext;
    private IDisposable? _abTestsConfigChangeListener;
    private IDisposable? _connectionFeatureConfigChangeListener;

    public CalroRioTransportAbTestGroupSetter(
        IAnalyticsTestingManager analyticsTestingManager,
        IOptionsMonitor<AbTestsFeatureConfig> abTestsConfig,
        IOptionsMonitor<ConnectionFeatureConfig> connectionFeatureConfig)
    {
        _analyticsTestingManager = analyticsTestingManager;
        _abTestsConfig = abTestsConfig;
        _connectionFeatureConfig = connectionFeatureConfig;
    }

    public Task OnAfterStartup()
    {
        // Applies the group once before subscribing, so the context matches the configuration
        // present at startup instead of waiting for the first change.
        UpdateTestGroup();

        // Both sources can change the outcome: the UDP flag gates everything and the A/B config
        // picks the group. So both are watched and both rerun the same update.
        _abTestsConfigChangeListener = _abTestsConfig.OnChange(_ =>
        {
            UpdateTestGroup();
        });
        _connectionFeatureConfigChangeListener = _connectionFeatureConfig.OnChange(_ =>
        {
            UpdateTestGroup();
        });

        return Task.CompletedTask;
    }

    private void UpdateTestGroup()
    {
        var testGroup = GetTestGroupOrDefault();
        // Because the field starts null, a first result of null (UDP disabled) makes no manager
        // calls at all.
        if (testGroup != _testGroupInContext)
        {
            ReplaceTestGroupInContext(testGroup);
        }
    }

    private string? GetTestGroupOrDefault()
    {
        if (!_connectionFeatureConfig.CurrentValue.IsCalroRioUdpEnabled)
        {
            return null;
        }

        // The group names do not follow the enum names: Control maps to tcpFirst and B to
        // control. Any other value yields null.
        return _abTestsConfig.CurrentValue.GetCalroRioTransportTestGroup() switch
        {
            AbGroup.Control => TcpFirstTestGroup,
            AbGroup.A => UdpFirstTestGroup,
            AbGroup.B => ControlTestGroup,
            _ => null
        };
    }

    private void ReplaceTestGroupInContext(string? testGroup)
    {
        // All three groups are removed, not just the remembered one, so at most one group of this
        // test stays in the context whatever was there before.
        _analyticsTestingManager.RemoveGroupFromContext(TcpFirstTestGroup);
        _analyticsTestingManager.RemoveGroupFromContext(UdpFirstTestGroup);
        _analyticsTestingManager.RemoveGroupFromContext(ControlTestGroup);

        if (testGroup != null)
        {
            _analyticsTestingManager.AddGroupToContext(testGroup);
        }

        _testGroupInContext = testGroup;
    }

    public void Dispose()
    {
        // Null-conditional because the listeners exist only after OnAfterStartup has run.
        _abTestsConfigChangeListener?.Dispose();
        _connectionFeatureConfigChangeListener?.Dispose();
    }
}
