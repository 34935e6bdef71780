/*
 * Answers whether a rule with a given name or process path, and optionally a given type, exists in
 * any of several IFirewall sources. Each lookup runs on the firewalls in order, is timed and
 * logged, and stops at the first firewall with a match. A failed lookup is logged as an error and
 * counts as no match. CreateScope builds a second inspector over each firewall's own scope, and
 * only such scoped inspectors dispose their firewalls.
 */
using System;
using System.Diagnostics;
using System.Linq;
using Microsoft.Extensions.Logging;
using BrareVan.Liberation.Network.Firewall;

namespace BrareVan.LorbeRel.Meshnet.Service.Firewall;

/// <summary>
/// Represents a firewall inspector for Meshnet.
/// </summary>
internal class MeshnetFirewallInspector : IMeshnetFirewallInspector
{
    private readonly IFirewall[] _firewalls;
    private readonly ILogger<MeshnetFirewallInspector> _logger;
    /// <summary>
    /// This is true only for instances made by CreateScope, and it marks that this inspector owns
    /// its firewalls and must dispose them.
    /// </summary>
    private readonly bool _isScoped;

    public MeshnetFirewallInspector(
        IFirewall[] firewalls,
        ILogger<MeshnetFirewallInspector> logger)
        : this(firewalls, logger, false)
    {
    }

    private MeshnetFirewallInspector(
        IFirewall[] firewalls,
        ILogger<MeshnetFirewallInspector> logger,
        bool isScoped)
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

    public IMeshnetFirewallInspector CreateScope()
    {
        return new MeshnetFirewallInspector(
            _firewalls.Select(x => x.CreateScope()).ToArray(),
            _logger,
            true);
    }

    private bool Find(
        FirewallRuleType ruleType,
        Func<IFirewall, Common.Results.Result<FirewallRule[]>> action)
    {
        // Any returns false for an empty firewall array, and it skips the remaining firewalls once
        // one matches.
        return _firewalls.Any(x =>
        {
            var stopwatch = Stopwatch.StartNew();
            var result = action(x);
            stopwatch.Stop();

            if (!result.Success)
            {
                _logger.LogError(
                    "Executed '{FirewallRule}' action in {ElapsedTotalMs}ms. ErrorCode: {ResultErrorCode}. Error: {ResultError}",
                    x.Name,
                    stopwatch.Elapsed.TotalMilliseconds,
                    result.ErrorCode,
                    result.Error);
                return false;
            }

            _logger.LogInformation(
                "Executed '{FirewallRule}' action in {ElapsedTotalMs}ms",
                x.Name,
                stopwatch.Elapsed.TotalMilliseconds);

            // With Unknown, any returned rule counts as a match, whatever its type.
            return result.Value.Any(y => ruleType == FirewallRuleType.Unknown ||
                                         y.Type == ruleType);
        });
    }

    public void Dispose()
    {
        // The public constructor receives its firewalls from the caller, so disposing such an
        // instance leaves them open.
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
