/*
 * Opens UDP in both directions for one program under a single rule name, with no port or address
 * limit, and deletes those rules by name again. The public methods wrap any failure in
 * WindowsFirewallException.
 */
using System;
using System.Net.Sockets;

namespace BrareVan.Liberation.Network.Firewall.WindowsFirewallComponents;

using global::Vanara.PInvoke;

internal class UdpPortConfigurator: WindowsFirewallComponentBase
{
    public void EnableFirewallUdpPortsForSpecificExecutable(string processImageFileName, string ruleName, string groupName)
    {
        try
        {
            InternalEnableFirewallUdpPortsForSpecificExecutable(processImageFileName, ruleName, groupName);
        }
        catch (Exception e)
        {
            throw new WindowsFirewallException(e);
        }
    }

    private void InternalEnableFirewallUdpPortsForSpecificExecutable(string processImageFileName, string ruleName, string groupName)
    {
        // Old rules under the name go first so repeated calls do not stack up duplicates.
        DeleteFirewallRulesByName(ruleName);

        try
        {
            var fwPolicy = CreateFirewallPolicy();

            CreateFirewallInboundPermission(fwPolicy, ProtocolType.Udp, processImageFileName, ruleName, groupName);
            CreateFirewallOutboundPermission(fwPolicy, ProtocolType.Udp, processImageFileName, ruleName, groupName);

            AddRuleToCleanUp(ruleName);
        }
        catch (Exception)
        {
            // If only part of the pair was added, for example inbound but not outbound, it is
            // deleted before the error is rethrown.
            DeleteFirewallRulesByName(ruleName);
            throw;
        }
    }

    public void DeleteFirewallUdpPortsForSpecificExecutable(string ruleName)
    {
        try
        {
            DeleteFirewallRulesByName(ruleName);
        }
        catch (Exception e)
        {
            throw new WindowsFirewallException(e);
        }
    }
}
