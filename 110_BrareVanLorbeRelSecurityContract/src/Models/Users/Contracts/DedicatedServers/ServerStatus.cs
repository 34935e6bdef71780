namespace BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.DedicatedServers
{
    /// <summary>
    /// Unknown is zero so a missing status property deserialises to it instead of New.
    /// </summary>
    public enum ServerStatus
    {
        /// <summary>
        /// If server status property is missing.
        /// </summary>
        Unknown,

        /// <summary>
        /// When the server is purchased.
        /// </summary>
        New,

        /// <summary>
        /// Until the server has been provisioned.
        /// </summary>
        Provisioning,

        /// <summary>
        /// When the server has been provisioned.
        /// </summary>
        Running,

        /// <summary>
        /// Potentially scheduled for deletion.
        /// </summary>
        Stopped
    }
}
