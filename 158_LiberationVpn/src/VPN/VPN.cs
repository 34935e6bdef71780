/*
 * Defines the VPN manager contract and the values passed through it: connection states, error
 * types, status snapshots, event arguments and exceptions. A manager exposes its current
 * VpnStatus, is driven by Connect, Disconnect and DeInitialize, and reports through StatusChanged,
 * ErrorOccurred and AnalyticsEventRaised. VpnStatus ties a VpnState to the VpnConnection it
 * describes, and the error event arguments require that connection as well. DisconnectedVpnManager
 * holds a status built from a name only, which carries no connection.
 */
using System;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using Liberation.Vpn.Meshnet.Enums;
using Liberation.Vpn.Utilities;
using Microsoft.Extensions.Logging;
using LorbeRel.Shared;
using MeshnetManagers = Liberation.Vpn.Meshnet;

namespace Liberation.Vpn.VPN
{
    /// <summary>
    /// VpnStatus has no setters, so a change of state means a new VpnStatus; ErrorOccurred pairs an
    /// error with the connection and state it happened in.
    /// </summary>
    public interface IVpnManager
    {
        VpnStatus Status { get; }

        DateTime ConnectionInitiationTime { get; }

        event EventHandler<VpnStatusChangedEventArgs> StatusChanged;

        event EventHandler<VpnErrorOccurredEventArgs> ErrorOccurred;

        event EventHandler<VpnAnalyticsEventArgs> AnalyticsEventRaised;

        Task Connect(VpnConnection connection, CancellationToken cancellationToken);

        Task Disconnect();

        Task DeInitialize();
    }

    /// <summary>
    /// Its status is built from the name "Disconnected" alone, so Status.State is
    /// VpnState.Disconnected and HasConnectionValue is false. Reading Status.Connection throws
    /// InvalidOperationException naming this manager. Status and ConnectionInitiationTime have no
    /// setters and never change; the latter reads as DateTime.MinValue.
    /// </summary>
    public class DisconnectedVpnManager : IVpnManager
    {
        private readonly ILogger<DisconnectedVpnManager> _logger;

        public DisconnectedVpnManager(ILogger<DisconnectedVpnManager> logger)
        {
            _logger = logger;
            Status = new VpnStatus("Disconnected");
        }

        public VpnStatus Status { get; }

        public DateTime ConnectionInitiationTime { get; }

        public long ConnectionCancelDuration { get; set; }

        public event EventHandler<VpnStatusChangedEventArgs> StatusChanged;

        public event EventHandler<VpnErrorOccurredEventArgs> ErrorOccurred;

        public event EventHandler<VpnAnalyticsEventArgs> AnalyticsEventRaised;

        public Task Connect(VpnConnection connection, CancellationToken ct)
        {
            throw new NotImplementedException();
        }

        public Task Reconnect(VpnConnection connection, CancellationToken ct)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns a completed task instead of throwing, so awaiting a disconnect here finishes at
        /// once; the warning records that the call reached this manager.
        /// </summary>
        public Task Disconnect()
        {
            _logger.LogWarning("Disconnect action was called on DisconnectedVpnManager");
            return Task.CompletedTask;
        }

        public void AttachConnectionKeeper(ConnectionKeeper keeper)
        {
            throw new NotImplementedException();
        }

        public Task DeInitialize()
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Disconnected is the zero value, so a VpnStatus built without a state, as the name-only
    /// constructor does, reads as Disconnected.
    /// </summary>
    public enum VpnState
    {
        Disconnected,
        Disconnecting,
        Connected,
        Connecting,
        Waiting,
        Auth,
        GetConfig,
        AssignIp,
    }

    /// <summary>
    /// Member order sets each numeric value, so inserting a member before the end renumbers every
    /// later one wherever those numbers are stored or compared.
    /// </summary>
    public enum VpnErrorType
    {
        NetshError,
        AuthorizationError,
        TapAdapterInUserError,
        NoTapAdaptersError,
        TapRequiresUpdateError,
        InvalidAdapterType,
        TimeoutError,
        ConnectedWithError,
        Unknown,
        ValsaliaAdapterNotReady,
        TelioCommandLine,
        TelioMethodCall,
        TelioDllLoad,
        TelioMagicDns,
        TelioConnect,
        TelioWmiCall,
        TelioRegistryFallback,
        TelioDnsSetupError,
        TelioIpSetupError,
        TelioDeinitialized,
        TelioGeneral,
        FailedToRestartTelio
    }

    /// <summary>
    /// Immutable error record; the message goes through Guard.NotEmpty, while InnerError defaults
    /// to an empty string when no detail is given.
    /// </summary>
    public class VpnManagerError
    {
        public VpnManagerError(VpnErrorType errorType, string errorMessage, string innerError = "")
        {
            Guard.NotEmpty(errorMessage, nameof(errorMessage));

            ErrorType = errorType;
            ErrorMessage = errorMessage;
            InnerError = innerError;
        }

        public VpnErrorType ErrorType { get; }

        public string ErrorMessage { get; }

        public string InnerError { get; }
    }

    public enum LinkState
    {
        Up,
        Down,
        Unknown
    }

    /// <summary>
    /// Immutable snapshot of a manager's state. Only the two constructors that take a VpnConnection
    /// set HasConnectionValue. After the other two it stays false, and Connection throws instead of
    /// returning null, so check HasConnectionValue first.
    /// </summary>
    public class VpnStatus
    {
        private readonly VpnConnection _connection;

        /// <summary>
        /// Used only in the Connection error message; after the state-only constructor it keeps
        /// this empty value, so that message names no manager.
        /// </summary>
        private readonly string _vpnManagerName = string.Empty;

        /// <summary>
        /// State stays at its default, VpnState.Disconnected, and no connection is set.
        /// </summary>
        public VpnStatus(string vpnManagerName)
        {
            _vpnManagerName = vpnManagerName;
        }

        public VpnStatus(VpnState state)
        {
            State = state;
        }

        /// <summary>
        /// Same as the next constructor with isReconnecting set to false.
        /// </summary>
        public VpnStatus(VpnState state, VpnConnection connection, AssignedIpInformation assignedIpInformation = null)
            : this(state, false, connection, assignedIpInformation)
        {
        }

        public VpnStatus(VpnState state, bool isReconnecting, VpnConnection connection, AssignedIpInformation assignedIpInformation = null)
        {
            Guard.NotNull(connection, nameof(connection));

            State = state;
            IsReconnecting = isReconnecting;

            // Set only after Guard.NotNull has checked the connection, so true always comes with
            // the connection passed in.
            HasConnectionValue = true;
            _connection = connection;
            AssignedIpInformation = assignedIpInformation;
        }

        public VpnState State { get; }

        public AssignedIpInformation AssignedIpInformation { get; }

        public bool HasConnectionValue { get; }

        public VpnConnection Connection
        {
            get
            {
                if (!HasConnectionValue)
                {
                    throw new InvalidOperationException("Value is not available. VpnManager: " + _vpnManagerName);
                }

                return _connection;
            }
        }

        /// <summary>
        /// Reads Connection, so this throws on a status with no connection. The result keeps the
        /// connection, but IsReconnecting falls back to false and AssignedIpInformation to null, as
        /// the three-argument constructor sets them.
        /// </summary>
        public VpnStatus Disconnected()
        {
            return new VpnStatus(VpnState.Disconnected, Connection);
        }

        /// <summary>
        /// Same rules as Disconnected, producing VpnState.Disconnecting.
        /// </summary>
        public VpnStatus Disconnecting()
        {
            return new VpnStatus(VpnState.Disconnecting, Connection);
        }

        public bool IsReconnecting { get; }
    }

    /// <summary>
    /// The status must pass Guard.NotNull; the provider version defaults to an empty string.
    /// </summary>
    public sealed class VpnStatusChangedEventArgs : EventArgs
    {
        public VpnStatusChangedEventArgs(VpnStatus status, string vpnProviderVersion = "")
        {
            Guard.NotNull(status, nameof(status));

            Status = status;
            VPNProviderVersion = vpnProviderVersion;
        }

        public VpnStatus Status { get; }

        public string VPNProviderVersion { get; }
    }

    public class VpnStateChangedEventArgs : EventArgs
    {
        public VpnStateChangedEventArgs(VpnState state)
        {
            State = state;
        }

        public VpnState State { get; }
    }

    public sealed class InitializeFinishedEventArgs : EventArgs
    {
        /// <summary>
        /// RetryCount is carried as text, not as a number.
        /// </summary>
        public InitializeFinishedEventArgs(bool success, string retryCount, string vpnProviderVersion)
        {
            Success = success;
            RetryCount = retryCount;
            VpnProviderVersion = vpnProviderVersion;
        }

        public bool Success { get; }

        public string RetryCount { get; }

        public string VpnProviderVersion { get; }
    }

    /// <summary>
    /// Values inside are already in kilobytes, converted when the Bandwidth was built.
    /// </summary>
    public sealed class VpnBandwidthReceivedEventArgs : EventArgs
    {
        public VpnBandwidthReceivedEventArgs(Bandwidth bandwidth)
        {
            Bandwidth = bandwidth;
        }

        public Bandwidth Bandwidth { get; }
    }

    public enum LiberationVpnAnalyticsEventType
    {
        AdaptersCleanup,
        WaitingForAdapters,
        ConnectionStepReached,
        TelioStart,
        ApplyDns,
        ApplyIps,
        TelioDependenciesLoad,
        MagicDns,
        SettingUpAdapterException,
        SettingUpMeshnetAdapterException,
        SuccessfullyRetriedSettingUpAdapter,
    }

    public sealed class VpnAnalyticsEventArgs : EventArgs
    {
        public VpnAnalyticsEventArgs(LiberationVpnAnalyticsEventType analyticsType, string value)
        {
            Value = value;
            AnalyticsType = analyticsType;
        }

        public LiberationVpnAnalyticsEventType AnalyticsType { get; }

        public string Value { get; }
    }

    /// <summary>
    /// Both the error and the connection go through Guard.NotNull. To report an error for a
    /// VpnStatus, that status must therefore have HasConnectionValue true before its Connection is
    /// passed here. Provider version and last error default to empty strings.
    /// </summary>
    public sealed class VpnErrorOccurredEventArgs : EventArgs
    {
        public VpnErrorOccurredEventArgs(VpnManagerError managerError, VpnConnection connection, VpnState state, string vpnProviderVersion = "", string lastError = "")
        {
            Guard.NotNull(managerError, nameof(managerError));
            Guard.NotNull(connection, nameof(connection));

            ManagerError = managerError;
            Connection = connection;
            State = state;
            LastError = lastError;
            VPNProviderVersion = vpnProviderVersion;
        }

        public VpnManagerError ManagerError { get; }

        public VpnConnection Connection { get; }

        public VpnState State { get; }

        public string VPNProviderVersion { get; }

        public string LastError { get; }
    }

    /// <summary>
    /// Derives from VpnException, so a handler catching VpnException also receives config
    /// validation failures.
    /// </summary>
    public class VpnConfigValidationException : VpnException
    {
        public VpnConfigValidationException()
        {
        }

        public VpnConfigValidationException(string message)
            : base(message)
        {
        }

        public VpnConfigValidationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>Used for serialization purposes.</summary>
        protected VpnConfigValidationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

    /// <summary>
    /// Base exception for VPN failures with the usual four Exception constructors; the protected
    /// one passes SerializationInfo to the base for serialization.
    /// </summary>
    public class VpnException : Exception
    {
        public VpnException()
        {
        }

        public VpnException(string message)
            : base(message)
        {
        }

        public VpnException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>Used for serialization purposes.</summary>
        protected VpnException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
