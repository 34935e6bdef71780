/*
 * Builds blocking filters inside a WFP transaction as chainable extensions on WfpTransactionValue.
 * Each enable method adds outbound connect filters for IPv4 and IPv6. It adds inbound
 * receive/accept filters only when incoming connections are disallowed. Every filter takes its
 * name and description from one rule definition and has a fixed BaseBlockGuids key. The persistent
 * variant writes one persistent and one boot-time copy, the transient variant one unflagged copy,
 * and RemoveBaseBlock deletes by those same keys.
 */
using BrareVan.Liberation.Network.Firewall.WFP;
using BrareVan.Liberation.Network.FirewallV2.Constants;
using BrareVan.Liberation.Network.FirewallV2.Engine.Filter;
using BrareVan.Liberation.Network.FirewallV2.Models;
using Windows.Win32.NetworkManagement.WindowsFilteringPlatform;

namespace BrareVan.Liberation.Network.FirewallV2.Components;

internal static class BaseBlock
{
	/// <summary>
	/// Adds eight filters when allowIncomingConnections is false: 2 outbound and 2 inbound under
	/// the persistent flag, and the same 4 under the boot-time flag. When it is true, only the 4
	/// outbound filters are added.
	/// </summary>
	public static WfpTransactionValue EnablePersistentBaseBlock(
		this WfpTransactionValue transaction,
		WfpRuleDefinition ruleDefinition,
		bool allowIncomingConnections)
	{
		// Persistent filters survive a restart of the filtering engine and of the machine, so they
		// stay until deleted by key.
		var flags = FWPM_FILTER_FLAGS.FWPM_FILTER_FLAG_PERSISTENT;
		transaction
			.AddFirewallBlockOutboundV4(
				ruleDefinition,
				BaseBlockGuids.Persistent.ALE_AUTH_CONNECT_V4,
				flags)
			.AddFirewallBlockOutboundV6(
				ruleDefinition,
				BaseBlockGuids.Persistent.ALE_AUTH_CONNECT_V6,
				flags);

		// Outbound blocking applies either way; only the inbound ALE_AUTH_RECV_ACCEPT layers
		// depend on the flag.
		if (!allowIncomingConnections)
		{
			transaction
				.AddFirewallBlockInboundV4(
					ruleDefinition,
					BaseBlockGuids.Persistent.ALE_AUTH_RECV_ACCEPT_V4,
					flags)
				.AddFirewallBlockInboundV6(
					ruleDefinition,
					BaseBlockGuids.Persistent.ALE_AUTH_RECV_ACCEPT_V6,
					flags);
		}

		// The boot-time set uses separate GUIDs from the persistent set. WFP enforces boot-time
		// filters from system start until the base filtering engine starts.
		flags = FWPM_FILTER_FLAGS.FWPM_FILTER_FLAG_BOOTTIME;
		transaction
			.AddFirewallBlockOutboundV4(
				ruleDefinition,
				BaseBlockGuids.BootTime.ALE_AUTH_CONNECT_V4,
				flags)
			.AddFirewallBlockOutboundV6(
				ruleDefinition,
				BaseBlockGuids.BootTime.ALE_AUTH_CONNECT_V6,
				flags);

		if (!allowIncomingConnections)
		{
			transaction
				.AddFirewallBlockInboundV4(
					ruleDefinition,
					BaseBlockGuids.BootTime.ALE_AUTH_RECV_ACCEPT_V4,
					flags)
				.AddFirewallBlockInboundV6(
					ruleDefinition,
					BaseBlockGuids.BootTime.ALE_AUTH_RECV_ACCEPT_V6,
					flags);
		}

		return transaction;
	}

	/// <summary>
	/// Adds two or four filters keyed by the NonPersistent GUIDs, with no persistent or boot-time
	/// copies.
	/// </summary>
	public static WfpTransactionValue EnableTransientBaseBlock(
		this WfpTransactionValue transaction,
		WfpRuleDefinition ruleDefinition,
		bool allowIncomingConnections)
	{
		// FWPM_FILTER_FLAG_NONE sets neither PERSISTENT nor BOOTTIME, so these filters do not
		// outlive the filtering engine's current run.
		var flags = FWPM_FILTER_FLAGS.FWPM_FILTER_FLAG_NONE;
		transaction
			.AddFirewallBlockOutboundV4(
				ruleDefinition,
				BaseBlockGuids.NonPersistent.ALE_AUTH_CONNECT_V4,
				flags)
			.AddFirewallBlockOutboundV6(
				ruleDefinition,
				BaseBlockGuids.NonPersistent.ALE_AUTH_CONNECT_V6,
				flags);

		if (!allowIncomingConnections)
		{
			transaction
				.AddFirewallBlockInboundV4(
					ruleDefinition,
					BaseBlockGuids.NonPersistent.ALE_AUTH_RECV_ACCEPT_V4,
					flags)
				.AddFirewallBlockInboundV6(
					ruleDefinition,
					BaseBlockGuids.NonPersistent.ALE_AUTH_RECV_ACCEPT_V6,
					flags);
		}

		return transaction;
	}

	/// <summary>
	/// Deletes all twelve keys that either enable method can add. This includes the inbound keys,
	/// which exist only if incoming connections were disallowed when the block was enabled.
	/// </summary>
	public static WfpTransactionValue RemoveBaseBlock(this WfpTransactionValue transaction)
	{
		return transaction
			.DeleteFirewallPermission(BaseBlockGuids.NonPersistent.ALE_AUTH_CONNECT_V4)
			.DeleteFirewallPermission(BaseBlockGuids.NonPersistent.ALE_AUTH_CONNECT_V6)
			.DeleteFirewallPermission(BaseBlockGuids.NonPersistent.ALE_AUTH_RECV_ACCEPT_V4)
			.DeleteFirewallPermission(BaseBlockGuids.NonPersistent.ALE_AUTH_RECV_ACCEPT_V6)
			.DeleteFirewallPermission(BaseBlockGuids.Persistent.ALE_AUTH_CONNECT_V4)
			.DeleteFirewallPermission(BaseBlockGuids.Persistent.ALE_AUTH_CONNECT_V6)
			.DeleteFirewallPermission(BaseBlockGuids.Persistent.ALE_AUTH_RECV_ACCEPT_V4)
			.DeleteFirewallPermission(BaseBlockGuids.Persistent.ALE_AUTH_RECV_ACCEPT_V6)
			.DeleteFirewallPermission(BaseBlockGuids.BootTime.ALE_AUTH_CONNECT_V4)
			.DeleteFirewallPermission(BaseBlockGuids.BootTime.ALE_AUTH_CONNECT_V6)
			.DeleteFirewallPermission(BaseBlockGuids.BootTime.ALE_AUTH_RECV_ACCEPT_V4)
			.DeleteFirewallPermission(BaseBlockGuids.BootTime.ALE_AUTH_RECV_ACCEPT_V6);
	}

	/// <summary>
	/// The four helpers differ only in direction and IP family. Each pairs the definition's name
	/// and description with the given key, then passes false and four nulls. The remote-IP
	/// permissions pass true and an address list in those positions.
	/// </summary>
	private static WfpTransactionValue AddFirewallBlockInboundV4(
		this WfpTransactionValue transaction,
		WfpRuleDefinition ruleDefinition,
		Guid filterKey,
		FWPM_FILTER_FLAGS flags)
	{
		var ruleIdentifier = new WfpRuleIdentifier(ruleDefinition.Name, ruleDefinition.Description, filterKey);
		return transaction.AddFirewallPermissionInboundV4(ruleIdentifier, flags, false, null, null, null, null);
	}

	private static WfpTransactionValue AddFirewallBlockInboundV6(
		this WfpTransactionValue transaction,
		WfpRuleDefinition ruleDefinition,
		Guid filterKey,
		FWPM_FILTER_FLAGS flags)
	{
		var ruleIdentifier = new WfpRuleIdentifier(ruleDefinition.Name, ruleDefinition.Description, filterKey);
		return transaction.AddFirewallPermissionInboundV6(ruleIdentifier, flags, false, null, null, null, null);
	}

	private static WfpTransactionValue AddFirewallBlockOutboundV4(
		this WfpTransactionValue transaction,
		WfpRuleDefinition ruleDefinition,
		Guid filterKey,
		FWPM_FILTER_FLAGS flags)
	{
		var ruleIdentifier = new WfpRuleIdentifier(ruleDefinition.Name, ruleDefinition.Description, filterKey);
		return transaction.AddFirewallPermissionOutboundV4(ruleIdentifier, flags, false, null, null, null, null);
	}

	private static WfpTransactionValue AddFirewallBlockOutboundV6(
		this WfpTransactionValue transaction,
		WfpRuleDefinition ruleDefinition,
		Guid filterKey,
		FWPM_FILTER_FLAGS flags)
	{
		var ruleIdentifier = new WfpRuleIdentifier(ruleDefinition.Name, ruleDefinition.Description, filterKey);
		return transaction.AddFirewallPermissionOutboundV6(ruleIdentifier, flags, false, null, null, null, null);
	}
}
