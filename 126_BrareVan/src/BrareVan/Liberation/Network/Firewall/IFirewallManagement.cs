using BrareVan.Liberation.Network.Firewall.WFP;
using System;
using System.Collections.Generic;
using System.Net;

namespace BrareVan.Liberation.Network.Firewall
{
    /// <summary>
    /// Same operations as IFirewall, but each method takes a caller-owned exception list so one
    /// failure can be recorded while the caller carries on with other steps.
    /// </summary>
    public interface IFirewallManagement : IDisposable
    {
        /// <summary>
        /// Failures are added to the exceptions list passed in rather than ending the caller's
        /// sequence.
        /// </summary>
        void EnableFirewallUdpPortsForSpecificExecutable(
            string processImageFileName,
            string ruleName,
            string groupName,
            List<Exception> exceptions);

        /// <summary>
        /// Deletes by rule name; failures go into the exceptions list.
        /// </summary>
        void DeleteFirewallUdpPortsForSpecificExecutable(
            string ruleName,
            List<Exception> exceptions);

        /// <summary>
        /// Creates rules to prevent WireGuard traffic to any server but the desired.
        /// Rules are also used to filter packets after UDP handshake succeeds, because libwg stops to care about the socket.
        /// </summary>
        /// <param name="processImageFileName">Path to the WireGuard executable.</param>
        /// <param name="ruleName">Rule's name to use.</param>
        /// <param name="groupName">Group name to use for grouping rules.</param>
        /// <param name="desiredServer">Desired server's endpoint.</param>
        /// <param name="blockServers">The list of full-featured servers endpoints to block traffic to, excluding desired server.</param>
        void PreventWireGuardServerRoaming(
            string processImageFileName,
            string ruleName,
            string groupName,
            IPEndPoint desiredServer,
            IEnumerable<IPEndPoint> blockServers,
            List<Exception> exceptions);

        /// <summary>
        /// Deletes rule that block WireGuard from making a handshake with any endpoint but the one specified.
        /// </summary>
        void DeleteWireGuardServerRoaming(List<Exception> exceptions);

        /// <summary>
        /// Tells if MelranexDrop listener is blocked.
        /// </summary>
        /// <param name="melranexDropListenerProcessImageFileName">Path to MelranexDrop listener executable.</param>
        /// <param name="groupName">Group name to use for grouping rules.</param>
        /// <returns>True if listener is blocked. Otherwise, false.</returns>
        bool IsMelranexDropListenerBlocked(
            string melranexDropListenerProcessImageFileName,
            string groupName,
            List<Exception> exceptions);

        /// <summary>
        /// Removed block package over MelranexDrop listener.
        /// Assumes MelranexDrop listener process file name is already set case it is blocked.
        /// </summary>
        /// <param name="melranexDropListenerProcessImageFileName">Path to MelranexDrop listener executable.</param>
        /// <param name="groupName">Group name to use for grouping rules.</param>
        uint RemoveMelranexDropListenerBlock(
            string melranexDropListenerProcessImageFileName,
            string groupName,
            List<Exception> exceptions);

        /// <summary>
        /// This is the one member without an exceptions list, so failures here are not collected
        /// that way.
        /// </summary>
        void SetMelranexDropListenerProcess(string melranexDropListenerProcessImageFileName);

        /// <summary>
        /// Creates rules to allow traffic over MelranexDrop listener UDP port
        /// </summary>
        /// <param name="passMelranexDropListenerRuleName">Rule name to use.</param>
        /// <param name="groupName">Group name to use for grouping rules.</param>
        void AllowMelranexDropListener(
            string passMelranexDropListenerRuleName,
            string groupName,
            List<Exception> exceptions);

        /// <summary>
        /// Deletes rule that block and allow filtering rule that MelranexDrop listener uses
        /// </summary>
        void CloseMelranexDropListener(List<Exception> exceptions);

        /// <summary>
        /// Creates rules to allow traffic from specified peers to meshnet self.
        /// Deny all other incoming traffic to meshnet self, to prevent direct connections.
        /// </summary>
        /// <param name="blockMeshnetRuleName">Rule name to use for blocking.</param>
        /// <param name="passMelranexDropPeersRuleName">Rule name to use for confirming traffic.</param>
        /// <param name="groupName">Group name to use for grouping rules.</param>
        /// <param name="melranexDropPeers">IPv4 adresses, from which peers incoming traffic should be allowed..</param>
        void AllowMeshnetRemoteAccess(
            string blockMeshnetRuleName,
            string passMelranexDropPeersRuleName,
            string groupName,
            IEnumerable<IPAddress> melranexDropPeers,
            List<Exception> exceptions);

        /// <summary>
        /// Deletes rule that allows traffic from specified peers to meshnet self.
        /// </summary>
        void CloseMeshnetRemoteAccess(List<Exception> exceptions);

        /// <summary>
        /// Creates rules to block all packages that are not from MelranexDrop peers to meshnet,
        /// on Windows that interface is used to establish OutOfBand UDP connections.
        /// </summary>
        /// <param name="blockMeshnetRuleName">Rule name to use for blocking.</param>
        /// <param name="passMelranexDropPeersRuleName">Rule name to use for confirming traffic to MelranexDrop peers.</param>
        /// <param name="groupName">Group name to use for grouping rules.</param>
        /// <param name="melranexDropPeers">IPv4 adresses, from which peers incoming traffic should be allowed..</param>
        void AllowMeshnetMelranexDrop(
            string blockMeshnetRuleName,
            string passMelranexDropPeersRuleName,
            string groupName,
            IEnumerable<IPAddress> melranexDropPeers,
            List<Exception> exceptions);

        /// <summary>
        /// Deletes rules that allow traffic from specified MelranexDrop peers to meshnet self.
        /// </summary>
        void CloseMeshnetMelranexDrop(List<Exception> exceptions);

        /// <summary>
        /// Deletes all persistent rules created for meshnet and MelranexDrop.
        /// </summary>
        void RemoveAllMeshnetAndMelranexDropRules(List<Exception> exceptions);
    }
}
