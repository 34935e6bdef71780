/*
 * Wraps a TelioConnectionError as a value-type event for in-process communication.
 */
using BrareVan.LorbeRel.LegacyConnection.Common.VPN;
using BrareVan.Communication.InProcess;

namespace BrareVan.LorbeRel.Vpn.Contracts.Notifications;

public record struct TelioVpnConnectionErrorOccurred(TelioConnectionError Error) : IBaseEvent;
