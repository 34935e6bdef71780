/*
 * Answers whether firewall rules exist by querying each injected firewall in turn and stopping at
 * the first one that reports a match of the wanted type. Each query is timed and logged. A
 * firewall whose query fails is logged as an error and counts as having no match, so the search
 * moves on to the next one. CreateScope builds an inspector over scoped copies of the firewalls,
 * and only such a scoped inspector disposes them.
 */
using System.Diagnostics;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Common.Results;

namespace LorbeRel.Service.Meshnet.Firewall;

internal class MeshnetFirewallInspector : IMeshnetFirewallInspector
{
    private readonly IFirewall[] _firewalls;
    private readonly ILogger<MeshnetFirewallInspector> _logger;
    private readonly bool _isScoped;

    public MeshnetFirewallInspector(IFirewall[] firewalls, ILogger<MeshnetFirewallInspector> logger)
        : this(firewalls, logger, false)
    {
    }

    private MeshnetFirewallInspector(IFirewall[] firewalls, ILogger<MeshnetFirewallInspector> logger, bool isScoped)
    {
        _isScoped = isScoped;
        _firewalls = firewalls;
        _logger = logger;
    }

    public bool ProcessRuleExists(string processPath, FirewallRuleType ruleType)
    {
        return Find(ruleType, x => x.FindByProcessPath(processPath));
    }

    public bool RuleExists(string ruleName, FirewallRuleType ruleType)
    {
        return Find(ruleType, x => x.FindByRuleName(ruleName));
    }

    /// <summary>
    /// A scoped WfpFirewall caches its rule list, so several checks made through one scope share a
    /// single enumeration; dispose the scope to drop that cache.
    /// </summary>
    public IMeshnetFirewallInspector CreateScope()
    {
        return new MeshnetFirewallInspector(
                _firewalls
                    .Select(x => x.CreateScope())
                    .ToArray(),
                _logger,
                true);
    }

    private bool Find(FirewallRuleType ruleType, Func<IFirewall, Result<FirewallRule[]>> action)
    {
        // Any short-circuits, so firewalls after the first matching one are never queried or
        // logged.
        return _firewalls.Any(x =>
        {
            var stopWatch = Stopwatch.StartNew();
            var rules = action(x);
            stopWatch.Stop();
            if (!rules.Success)
            {
                _logger.LogError($"Executed '{x.Name}' action in {stopWatch.Elapsed.TotalMilliseconds}ms. ErrorCode: {rules.ErrorCode}. Error: {rules.Error}");
                return false;
            }

            _logger.LogInformation($"Executed '{x.Name}' action in {stopWatch.Elapsed.TotalMilliseconds}ms.");
            // Unknown means any rule type, so any matched rule counts as found.
            return rules.Value.Any(y => ruleType == FirewallRuleType.Unknown
                                        || y.Type == ruleType);
        });
    }

    public void Dispose()
    {
        // An unscoped inspector does not own the firewalls it was given, so disposing it leaves
        // them alone.
        if (!_isScoped)
        {
            return;
        }

        foreach (var firewall in _firewalls)
        {
            firewall.Dispose();
        }
    }
}
