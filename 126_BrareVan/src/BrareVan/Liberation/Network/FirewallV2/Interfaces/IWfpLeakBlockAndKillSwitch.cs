/*
 * Declares a WFP-based leak block and kill switch that takes one rule definition plus whitelists
 * of executables, interfaces and IP addresses, with a flag for incoming connections. Each apply
 * comes in a session form and a persistent form, and interfaces can be given either as strings or
 * as 64-bit LUID numbers.
 */
using BrareVan.Liberation.Network.FirewallV2.Models;
using System;
using System.Net;

namespace BrareVan.Liberation.Network.FirewallV2.Interfaces
{
    public interface IWfpLeakBlockAndKillSwitch : IDisposable
    {
        void Initialize();

        void Apply(
            WfpRuleDefinition ruleDefinition,
            string[] whitelistedAppsExecutables,
            string[] whitelistedInterfacesInfo,
            IPAddress?[] whitelistedIps,
            bool allowIncomingConnections);

        /// <summary>
        /// Takes the same inputs as the string overload above, but identifies interfaces by their
        /// numeric LUID values.
        /// </summary>
        void Apply(
            WfpRuleDefinition ruleDefinition,
            string[] whitelistedAppsExecutables,
            ulong[] whitelistedInterfaceLuids,
            IPAddress?[] whitelistedIps,
            bool allowIncomingConnections);

        void ApplyPersistent(
            WfpRuleDefinition ruleDefinition,
            string[] whitelistedAppsExecutables,
            string[] whitelistedInterfacesInfo,
            IPAddress?[] whitelistedIps,
            bool allowIncomingConnections);

        void ApplyPersistent(
            WfpRuleDefinition ruleDefinition,
            string[] whitelistedAppsExecutables,
            ulong[] whitelistedInterfaceLuids,
            IPAddress?[] whitelistedIps,
            bool allowIncomingConnections);

        void Disable();
        void Unregister();
    }
}
