/*
 * Top-level server list: servers in the version 2 shape, alongside groups, locations and
 * technologies, each of which carries an integer Id.
 */
using System;
using BrareVan.LorbeRel.Connection.ServerListPayload.Version2;

namespace BrareVan.LorbeRel.Connection.ServerListPayload
{
    public sealed class ServerListPayload
    {
        /// <summary>
        /// Every array starts empty, so a payload read without a given list holds an empty array
        /// rather than null.
        /// </summary>
        public ServerV2[] Servers { get; set; } = Array.Empty<ServerV2>();
        public ServerGroup[] Groups { get; set; } = Array.Empty<ServerGroup>();
        public ServerLocation[] Locations { get; set; } = Array.Empty<ServerLocation>();
        public ServerTechnology[] Technologies { get; set; } = Array.Empty<ServerTechnology>();
    }
}
