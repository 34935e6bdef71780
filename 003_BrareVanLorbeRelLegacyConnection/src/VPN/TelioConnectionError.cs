namespace BrareVan.LorbeRel.LegacyConnection.Common.VPN
{
    /// <summary>Available error causes in case of connection failure.</summary>
    /// <category>Enums</category>
    public enum TelioConnectionError
    {
        /// <summary>Not implemented yet.</summary>
        NotImplemented = 0,

        /// <summary>Unspecified error.</summary>
        Unknown = 1,

        /// <summary>Connection limit reached.</summary>
        ConnectionLimitReached = 2,

        /// <summary>Server maintenance in progress.</summary>
        ServerMaintenance = 3,

        /// <summary>Unauthenticated. User has to log in again.</summary>
        Unauthenticated = 4,

        /// <summary>Connection has been replaced.</summary>
        Superseded = 5,
    }
}
