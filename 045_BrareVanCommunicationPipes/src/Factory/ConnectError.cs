namespace BrareVan.Communication.Pipes.Factory
{
    /// <summary>
    /// Why establishing a connection failed; None means success.
    /// </summary>
    public enum ConnectError
    {
        None,

        // Don't split to try connect, and write. Just the necessity
        PublicConnectError,
        PublicConnectCancelled,

        /// <summary>
        /// Mirror errors concern the connection back from the other side.
        /// </summary>
        MirrorConnectError,
        MirrorConnectCancelled,

        ConnectionUnknown,
        /// <summary>
        /// NotTrusted and WasUntrusted separate a peer never trusted from one already marked
        /// untrusted.
        /// </summary>
        NotTrusted,
        WasUntrusted,

        // Don't split to write, read, drain. Just necessity
        PublicWriteError,
        PublicWriteCancelled,
        PublicReadError,
        PublicReadCancelled,
        PublicWaitForDrainError,

        SuppliedPublicKeyIsInvalid,
        TrustCouldNotBeEstablished,

        PrivateConnectError,
        PrivateConnectCancelled,

        /// <summary>
        /// Connected set failures come after all pipe steps succeeded.
        /// </summary>
        ConnectedSetZero,
        ConnectedSetUnableToEnter,
    }
}
