/*
 * Adds filters that permit local-network traffic and DNS port 53 within a WFP transaction, as
 * chainable extensions on WfpTransactionValue. One IPv4 and one IPv6 condition set are built from
 * fixed private, link-local, multicast and broadcast ranges plus the DNS port. Each set is shared
 * by the connect and receive/accept layers of its family. The persistent variant writes persistent
 * and boot-time copies, and the transient variant an unflagged copy. RemoveLanPermissions deletes
 * all three sets by their GUIDs.
 */
using BrareVan.Liberation.Network.Firewall.WFP;
using BrareVan.Liberation.Network.FirewallV2.Constants;
using BrareVan.Liberation.Network.FirewallV2.Engine.Filter;
using BrareVan.Liberation.Network.FirewallV2.Extensions;
using BrareVan.Liberation.Network.FirewallV2.Models;
using BrareVan.Liberation.Network.Native;
using Windows.Win32.NetworkManagement.WindowsFilteringPlatform;

namespace BrareVan.Liberation.Network.FirewallV2.Components;

internal static class LanPermissions
{
	/// <summary>
	/// Each access builds a new array, so changing one returned array cannot affect a later
	/// condition set.
	/// </summary>
	private static ushort[] DnsPorts
		=> [
			53  //DNS
		];

	private static string[] IpV4Ranges =>
		[
			"192.168.0.0/16", // Private network Class C
			"172.16.0.0/12", // Private network Class B
			"10.0.0.0/8", // Private network Class A
			"239.255.255.250/32", // SSDP Multicast address
			"224.0.0.0/24", // Local network Multicast address
			"255.255.255.255/32", // Local network Broadcast address
		];

	/// <summary>
	/// fe80::/10 spans fe80:: to febf:ffff:…, and fc00::/7 spans fc00:: to fdff:ffff:…. Each /128
	/// entry matches exactly one multicast address.
	/// </summary>
	private static string[] IpV6Ranges =>
		[
			"fe80::/10", // local network traffic
			"fc00::/7", // Private network traffic
			"ff02::c/128", // SSDP Multicast Address v6, link local
			"ff05::c/128", // SSDP Multicast Address v6, site local
			"ff08::c/128", // SSDP Multicast Address v6, organization local
			"ff0e::c/128", // SSDP Multicast Address v6, global
		];

	/// <summary>
	/// The IPv4 and IPv6 builders differ only in the range list and the final argument: false for
	/// IPv4, true for IPv6.
	/// </summary>
	private static WfpFilterCondition[] ConditionsIPv4()
	{
		return FilteringEngineExtensions.CreateIpFilterConditions(DnsPorts, IpV4Ranges, false);
	}

	private static WfpFilterCondition[] ConditionsIPv6()
	{
		return FilteringEngineExtensions.CreateIpFilterConditions(DnsPorts, IpV6Ranges, true);
	}

	/// <summary>
	/// Adds eight permit filters: connect and receive/accept for both families, once as persistent
	/// and once as boot-time. Each family's condition array is built once, and that same instance
	/// is passed to all four filters for the family.
	/// </summary>
	public static WfpTransactionValue EnablePersistentLanPermissions(this WfpTransactionValue wfpTransaction, WfpRuleDefinition ruleDefinition)
	{
		var ipV4 = ConditionsIPv4();
		var ipV6 = ConditionsIPv6();

		FWPM_FILTER_FLAGS flags = FWPM_FILTER_FLAGS.FWPM_FILTER_FLAG_PERSISTENT;
		wfpTransaction
			.AddFirewallPermission(ruleDefinition, LanPermissionsGuids.Persistent.ALE_AUTH_CONNECT_V4, flags, WfpLayerGuids.FWPM_LAYER_ALE_AUTH_CONNECT_V4, ipV4)
			.AddFirewallPermission(ruleDefinition, LanPermissionsGuids.Persistent.ALE_AUTH_CONNECT_V6, flags, WfpLayerGuids.FWPM_LAYER_ALE_AUTH_CONNECT_V6, ipV6)
			.AddFirewallPermission(ruleDefinition, LanPermissionsGuids.Persistent.ALE_AUTH_RECV_ACCEPT_V4, flags, WfpLayerGuids.FWPM_LAYER_ALE_AUTH_RECV_ACCEPT_V4, ipV4)
			.AddFirewallPermission(ruleDefinition, LanPermissionsGuids.Persistent.ALE_AUTH_RECV_ACCEPT_V6, flags, WfpLayerGuids.FWPM_LAYER_ALE_AUTH_RECV_ACCEPT_V6, ipV6);

		// Boot-time copies have their own GUIDs, so they are deleted separately from the
		// persistent ones.
		flags = FWPM_FILTER_FLAGS.FWPM_FILTER_FLAG_BOOTTIME;
		wfpTransaction
			.AddFirewallPermission(ruleDefinition, LanPermissionsGuids.BootTime.ALE_AUTH_CONNECT_V4, flags, WfpLayerGuids.FWPM_LAYER_ALE_AUTH_CONNECT_V4, ipV4)
			.AddFirewallPermission(ruleDefinition, LanPermissionsGuids.BootTime.ALE_AUTH_CONNECT_V6, flags, WfpLayerGuids.FWPM_LAYER_ALE_AUTH_CONNECT_V6, ipV6)
			.AddFirewallPermission(ruleDefinition, LanPermissionsGuids.BootTime.ALE_AUTH_RECV_ACCEPT_V4, flags, WfpLayerGuids.FWPM_LAYER_ALE_AUTH_RECV_ACCEPT_V4, ipV4)
			.AddFirewallPermission(ruleDefinition, LanPermissionsGuids.BootTime.ALE_AUTH_RECV_ACCEPT_V6, flags, WfpLayerGuids.FWPM_LAYER_ALE_AUTH_RECV_ACCEPT_V6, ipV6);

		return wfpTransaction;
	}

	/// <summary>
	/// Adds the four unflagged counterparts, keyed by the NonPersistent GUIDs.
	/// </summary>
	public static WfpTransactionValue EnableTransientLanPermissions(this WfpTransactionValue wfpTransaction, WfpRuleDefinition ruleDefinition)
	{
		var ipV4 = ConditionsIPv4();
		var ipV6 = ConditionsIPv6();

		var flags = FWPM_FILTER_FLAGS.FWPM_FILTER_FLAG_NONE;
		return wfpTransaction
			.AddFirewallPermission(ruleDefinition, LanPermissionsGuids.NonPersistent.ALE_AUTH_CONNECT_V4, flags, WfpLayerGuids.FWPM_LAYER_ALE_AUTH_CONNECT_V4, ipV4)
			.AddFirewallPermission(ruleDefinition, LanPermissionsGuids.NonPersistent.ALE_AUTH_CONNECT_V6, flags, WfpLayerGuids.FWPM_LAYER_ALE_AUTH_CONNECT_V6, ipV6)
			.AddFirewallPermission(ruleDefinition, LanPermissionsGuids.NonPersistent.ALE_AUTH_RECV_ACCEPT_V4, flags, WfpLayerGuids.FWPM_LAYER_ALE_AUTH_RECV_ACCEPT_V4, ipV4)
			.AddFirewallPermission(ruleDefinition, LanPermissionsGuids.NonPersistent.ALE_AUTH_RECV_ACCEPT_V6, flags, WfpLayerGuids.FWPM_LAYER_ALE_AUTH_RECV_ACCEPT_V6, ipV6);
	}

	/// <summary>
	/// Deletes all twelve keys in three groups: non-persistent, persistent, then boot-time.
	/// </summary>
	public static WfpTransactionValue RemoveLanPermissions(this WfpTransactionValue wfpTransaction)
	{
		wfpTransaction
			.DeleteFirewallPermission(LanPermissionsGuids.NonPersistent.ALE_AUTH_CONNECT_V4)
			.DeleteFirewallPermission(LanPermissionsGuids.NonPersistent.ALE_AUTH_CONNECT_V6)
			.DeleteFirewallPermission(LanPermissionsGuids.NonPersistent.ALE_AUTH_RECV_ACCEPT_V4)
			.DeleteFirewallPermission(LanPermissionsGuids.NonPersistent.ALE_AUTH_RECV_ACCEPT_V6);

		wfpTransaction
			.DeleteFirewallPermission(LanPermissionsGuids.Persistent.ALE_AUTH_CONNECT_V4)
			.DeleteFirewallPermission(LanPermissionsGuids.Persistent.ALE_AUTH_CONNECT_V6)
			.DeleteFirewallPermission(LanPermissionsGuids.Persistent.ALE_AUTH_RECV_ACCEPT_V4)
			.DeleteFirewallPermission(LanPermissionsGuids.Persistent.ALE_AUTH_RECV_ACCEPT_V6);

		wfpTransaction
			.DeleteFirewallPermission(LanPermissionsGuids.BootTime.ALE_AUTH_CONNECT_V4)
			.DeleteFirewallPermission(LanPermissionsGuids.BootTime.ALE_AUTH_CONNECT_V6)
			.DeleteFirewallPermission(LanPermissionsGuids.BootTime.ALE_AUTH_RECV_ACCEPT_V4)
			.DeleteFirewallPermission(LanPermissionsGuids.BootTime.ALE_AUTH_RECV_ACCEPT_V6);

		return wfpTransaction;
	}

	/// <summary>
	/// Calls wfpTransaction.Transaction directly, passing the engine options, an explicit
	/// FWP_ACTION_PERMIT, the layer key and the prebuilt conditions. It then returns the same
	/// wrapper so the calls can chain.
	/// </summary>
	private static WfpTransactionValue AddFirewallPermission(
		this WfpTransactionValue wfpTransaction,
		WfpRuleDefinition ruleDefinition,
		Guid filterKey,
		FWPM_FILTER_FLAGS flags,
		Guid layerKey,
		WfpFilterCondition[] conditions)
	{
		var ruleIdentifier = new WfpRuleIdentifier(ruleDefinition.Name, ruleDefinition.Description, filterKey);
		wfpTransaction.Transaction.AddFirewallPermission(
			ruleIdentifier,
			wfpTransaction.EngineOptions,
			flags,
			FWP_ACTION_TYPE.FWP_ACTION_PERMIT,
			layerKey,
			conditions);
		return wfpTransaction;
	}
}
