using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Liberation.Vpn.Meshnet.Enums;
using Liberation.Vpn.Meshnet.Models;
using Liberation.Vpn.VPN;
using Microsoft.Extensions.Logging;
using LorbeRel.Shared;

namespace Liberation.Vpn.Meshnet
{
    /// <summary>
    /// Public face of meshnet for callers; IMeshnetManager is the backend it forwards to.
    /// </summary>
    public interface IMeshnetConnectionManager
    {
        Task<MeshnetKeyPair> GenerateKeys();

        Task<MeshnetReturnStatus> Enable(string privateKey);

        Task<MeshnetReturnStatus> Disable(bool isExitNodeConnected = false);

        /// <summary>
        /// settings and peerIpAddress are passed through unchanged; isConnectedToVpn tells the
        /// backend whether a tunnel is currently up.
        /// </summary>
        Task<MeshnetReturnStatus> Setup(string settings, string peerIpAddress, Dictionary<string, string> meshnetDnsHosts, bool isConnectedToVpn);

        Task<MeshnetState> GetMeshnetState();

        event EventHandler<MeshnetErrorOccurredEventArgs> ErrorOccurred;

        event EventHandler<MeshnetPeerStatusArgs> PeerStatusChanged;
    }

    /// <summary>
    /// Backend contract implemented by the meshnet engine; members mirror IMeshnetConnectionManager
    /// one to one.
    /// </summary>
    public interface IMeshnetManager
    {
        Task<MeshnetKeyPair> GenerateKey();    

        Task<MeshnetReturnStatus> Enable(string privateKey);

        /// <summary>
        /// isExitNodeConnected defaults to false when the caller does not know of an exit-node
        /// connection.
        /// </summary>
        Task<MeshnetReturnStatus> Disable(bool isExitNodeConnected = false);

        Task<MeshnetReturnStatus> Setup(string settings, string peerIpAddress, Dictionary<string,string> dnsHost, bool isConnectedToVpn);

        Task<MeshnetState> GetMeshnetState();

        event EventHandler<MeshnetErrorOccurredEventArgs> ErrorOccurred;

        event EventHandler<MeshnetPeerStatusArgs> PeerStatusChanged;
    }   

    /// <summary>
    /// managerError must not be null.
    /// </summary>
    public sealed class MeshnetErrorOccurredEventArgs : EventArgs
    {
        public MeshnetError ManagerError { get; }

        public MeshnetErrorOccurredEventArgs(MeshnetError managerError)
        {
            Guard.NotNull(managerError, nameof(managerError));
            ManagerError = managerError;
        }
    }
}

namespace Liberation.Vpn.Meshnet.Enums
{
    public enum MeshnetErrorType
    {
        // Used when changing a peer connection
        ChangeConnectionError,

        // Used when attempting to delete this device using the telio API
        DeleteDeviceError,

        // Used when enabling telio adapters
        EnableAdapterError,

        // Used when updating routing
        RoutingError,

        // Used when a command-line call to telio fails
        TelioCommandLine,

        // Used when a method call to telio fails
        TelioMethodCall,

        // Used when issues occur while attempting to load telio dependency dlls
        TelioDllLoad,

        // Used when a peer change causes an issue with the telio magic DNS
        TelioMagicDns,

        // Used for everything else not covered by the details above
        Unknown
    }

    /// <summary>
    /// Error record; only the message is required, and the version, inner error and last engine
    /// error default to empty strings.
    /// </summary>
    public class MeshnetError
    {
        public MeshnetErrorType ErrorType { get; }
        public string ErrorMessage { get; }
        public string InnerError { get; }
        public string TelioVersion { get; }
        public string LastTelioError { get; }

        public MeshnetError(MeshnetErrorType errorType, string errorMessage, string telioVersion = "", string innerError = "", string lastTelioError = "")
        {
            Guard.NotEmpty(errorMessage, nameof(errorMessage));
            
            ErrorType = errorType;
            ErrorMessage = errorMessage;
            InnerError = innerError;
            TelioVersion = telioVersion;
            LastTelioError = lastTelioError;
        }
    }

    /// <summary>
    /// Includes the transitional TurningOn and TurningOff states, so a check for On is not the same
    /// as checking whether it is not Off.
    /// </summary>
    public enum MeshnetState
    {
        Off,
        On,
        TurningOn,
        TurningOff
    }
}
