/*
 * A notification carrying the technology, adapter name and protocol of a created VPN
 * configuration.
 */
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Enums;

namespace BrareVan.LorbeRel.LegacyConnection.Contracts.Notifications;

public readonly record struct VpnConfigCreated(
    VpnTechnology VpnTechnology,
    string AdapterName,
    VpnProtocol VpnProtocol);
