using System;

namespace BrareVan.Communication.UpdateService.Data;

    /// <summary>
    ///     Class containing different constant values used across the application.
    /// </summary>
    internal class Constants
    {
        /// <summary>
        ///     Host string for IPC communication.
        /// </summary>
        /// <remarks>
        ///     "<b>.</b>" indicates local machine. <br />
        /// </remarks>
        public const string IpcHost = ".";

        /// <summary>
        ///     Format in which product IPC endpoints should be generated using <see cref="Guid.ToString(string)" /> method.
        /// </summary>
        public const string ProductIpcEndpointFormat = "N";

        /// <summary>
        ///     Standard timeout for pipe connections.
        /// </summary>
        public static readonly TimeSpan PipeConnectionTimeout = TimeSpan.FromSeconds(5);

        /// <summary>
        ///     Standard timeout for IPC communication.
        /// </summary>
        public static readonly TimeSpan IpcTimeout = TimeSpan.FromSeconds(5);
    }
