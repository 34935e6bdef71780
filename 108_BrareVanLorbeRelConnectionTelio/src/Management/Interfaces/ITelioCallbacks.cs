using BrareVan.LibTelio.Entities;
using BrareVan.LorbeRel.Connection.Contracts;
using BrareVan.LorbeRel.Connection.Telio.Management.Entities;
using BrareVan.LorbeRel.LegacyConnection.Common.Meshnet;
using System;

namespace BrareVan.LorbeRel.Connection.Telio.Management.Interfaces;

public interface ITelioCallbacks
{
    /// <summary>
    /// Must be notified on new log messages.
    /// </summary>
    void LogEventHandler(TelioLogLevel telioLogLevel, string message);

    /// <summary>
    /// Notified on new or changed nodes (peers). Specifically distinguished is a node that represents this device; it will be filled in the state object.
    /// </summary>
    void TelioNodeEventHandler(TelioNodeEvent telioNodeEvent);

    /// <summary>
    /// Must be notified about critical errors, that could result in a crash.
    /// </summary>
    void TelioErrorEventHandler(TelioErrorEvent telioErrorEvent);

    /// <summary>
    /// Notified about various events related to relaying mode.
    /// </summary>
    void TelioRelayEventHandler(TelioRelayEvent telioRelayEvent);

    /// <summary>
    /// Set connection endpoint hidden. App has to work without knowledge about a server which we are connected to.
    /// </summary>
    void SetHideConnectionEndpoint(bool hide);

    /// <summary>
    /// Carries the text of a critical library error, which LastError also holds.
    /// </summary>
    event EventHandler<string> CriticalTelioError;
    event EventHandler<TelioEventArgs> StateChanged;
    event EventHandler<TelioLinkStateEventArgs> TelioLinkStateChanged;
    event EventHandler<MeshnetPeerStatusArgs> PeerStateChanged;
    event EventHandler<BrareVan.LorbeRel.Connection.Contracts.ErrorNotificationService.EnsConnectionError> TelioVpnConnectionErrorOccurred;
    string LastError { get; }
}
