/*
 * Adds outbound connect filters that carry explicit remote IPv4 and IPv6 address lists, one filter
 * per address family. It deletes them again by their fixed non-persistent GUIDs. Only the connect
 * layers are used, and no persistent or boot-time copies are made.
 */
using System.Net;
using BrareVan.Liberation.Network.Firewall.WFP;
using BrareVan.Liberation.Network.FirewallV2.Constants;
using BrareVan.Liberation.Network.FirewallV2.Engine.Filter;
using BrareVan.Liberation.Network.FirewallV2.Models;
using Windows.Win32.NetworkManagement.WindowsFilteringPlatform;

namespace BrareVan.Liberation.Network.FirewallV2.Components;

internal static class ConnectToRemoteIpPermissions
{
	public static WfpTransactionValue EnableRemoteIpPermissions(
		this WfpTransactionValue transaction,
		WfpRuleDefinition ruleDefinition,
		IPAddress[] remoteIPv4,
		IPAddress[] remoteIPv6)
	{
		FWPM_FILTER_FLAGS flags = FWPM_FILTER_FLAGS.FWPM_FILTER_FLAG_NONE;

		// An empty array adds no filter for that family. For example, two IPv4 addresses and none
		// for IPv6 give one filter whose list holds both addresses in string form.
		if (remoteIPv4.Length > 0)
		{
			string[] ipv4Remote = Array.ConvertAll(remoteIPv4, ip => ip.ToString());
			var ruleIdentifierIpV4 = new WfpRuleIdentifier(
				ruleDefinition.Name,
				ruleDefinition.Description,
				RemoteIpPermissionsGuids.NonPersistent.ALE_AUTH_CONNECT_V4);
			transaction.AddFirewallPermissionOutboundV4(ruleIdentifierIpV4, flags, true, null, null, ipv4Remote, null);
		}

		if (remoteIPv6.Length > 0)
		{
			string[] ipv6Remote = Array.ConvertAll(remoteIPv6, ip => ip.ToString());
			var ruleIdentifierIpV6 = new WfpRuleIdentifier(
				ruleDefinition.Name,
				ruleDefinition.Description,
				RemoteIpPermissionsGuids.NonPersistent.ALE_AUTH_CONNECT_V6);
			transaction.AddFirewallPermissionOutboundV6(ruleIdentifierIpV6, flags, true, null, null, ipv6Remote, null);
		}

		return transaction;
	}

	/// <summary>
	/// Deletes both keys whichever families were actually added.
	/// </summary>
	public static WfpTransactionValue RemoveRemoteIpPermissions(this WfpTransactionValue transaction)
	{
		return transaction
			.DeleteFirewallPermission(RemoteIpPermissionsGuids.NonPersistent.ALE_AUTH_CONNECT_V4)
			.DeleteFirewallPermission(RemoteIpPermissionsGuids.NonPersistent.ALE_AUTH_CONNECT_V6);
	}
}
