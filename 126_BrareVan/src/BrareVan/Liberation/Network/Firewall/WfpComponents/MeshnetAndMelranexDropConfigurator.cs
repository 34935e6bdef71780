using Microsoft.Extensions.Logging.Abstractions;
using BrareVan.Liberation.Network.Firewall.Helpers;
using BrareVan.Liberation.Network.Firewall.WFP;
using BrareVan.Liberation.Network.Firewall.WFP.Engine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Windows.Win32.NetworkManagement.WindowsFilteringPlatform;

namespace BrareVan.Liberation.Network.Firewall.WfpComponents
{
    // Manages the Meshnet and MelranexDrop WFP filters. Each Allow/Close pair applies or removes one side
    // through transactions; RemoveAllMeshnetAndMelranexDropRules deletes whatever remains.
    internal class MeshnetAndMelranexDropConfigurator : WfpComponentBase
    {
        /// <summary>
        /// Ids of the inbound and outbound pass filters added by MeshnetAllowPeers; it stays empty
        /// when no remote access peers were given.
        /// </summary>
        private readonly List<IWfpRuleIdentifier> _ruleIdsMeshnetPassRemoteAccess = new();
        private readonly List<IWfpRuleIdentifier> _ruleIdsMeshnetPassMelranexDropPeers = new();
        private readonly List<IWfpRuleIdentifier> _ruleIdsMeshnetPassMelranexDropListener = new();
        /// <summary>
        /// Monitor locks are reentrant, so public methods that already hold this lock can call
        /// RunInTransaction, which takes it again on the same thread.
        /// </summary>
        private readonly object _syncRoot = new();
        /// <summary>
        /// Written inside the transaction by AllowMelranexDropListener and saved and restored with
        /// the id lists, so a failed call leaves the previous name in place.
        /// </summary>
        private string _ruleNameMeshnetPassMelranexDropListener = string.Empty;
        /// <summary>
        /// Process image used as the application condition on both the listener filters and the
        /// drop peer filters.
        /// </summary>
        private string _processNameMelranexDropListener = string.Empty;

        // The last applied state: unchanged input leaves the filters in place instead of tearing them
        // down and recreating them.
        private MeshnetRuleSet? _appliedMeshnetRemoteAccess;
        /// <summary>
        /// Set to null by SetMelranexDropListenerProcess on a new image, by the Close methods and
        /// by RemoveAllMeshnetAndMelranexDropRules, so the next Allow call cannot take the
        /// shortcut.
        /// </summary>
        private MeshnetRuleSet? _appliedMeshnetMelranexDrop;

        public MeshnetAndMelranexDropConfigurator(FilteringEngine wfpEngine)
            : base(wfpEngine)
        {
        }

        // Applied before the process-scoped listener rules are configured.
        public void SetMelranexDropListenerProcess(string melranexDropListenerProcessImageFileName)
        {
            lock (_syncRoot)
            {
                // A different image invalidates the cached drop peer state, because those peer
                // filters carry the old image as a condition; the listener filters are not rebuilt
                // here and keep the old image until AllowMelranexDropListener runs again.
                if (_processNameMelranexDropListener != melranexDropListenerProcessImageFileName)
                {
                    _appliedMeshnetMelranexDrop = null;
                }

                _processNameMelranexDropListener = melranexDropListenerProcessImageFileName;
            }
        }

        public void AllowMelranexDropListener(
            string passMelranexDropListenerRuleName,
            string groupName)
        {
            // Checked before any transaction opens, so a blank process name throws without
            // touching any filter.
            if (string.IsNullOrWhiteSpace(_processNameMelranexDropListener))
            {
                throw new InvalidOperationException("MelranexDrop Listener process not set");
            }

            RunInTransaction(transaction =>
            {
                // Old listener filters are deleted and the new pair added in one transaction, so
                // the replacement commits as a single step.
                DeleteFilters(transaction, _ruleIdsMeshnetPassMelranexDropListener);
                // The name must be set before MelranexDropAllowListener reads it; if the
                // transaction fails, RunInTransaction puts the earlier name back.
                _ruleNameMeshnetPassMelranexDropListener = passMelranexDropListenerRuleName;
                MelranexDropAllowListener(transaction);
            });
        }

        public void CloseMelranexDropListener()
        {
            // The listener has no cached applied state, so closing only deletes its tracked
            // filters.
            RunInTransaction(transaction => DeleteFilters(transaction, _ruleIdsMeshnetPassMelranexDropListener));
        }

        public void AllowMeshnetRemoteAccess(
            string blockMeshnetRuleName,
            string passRemoteAccessRuleName,
            string groupName,
            IEnumerable<IPAddress> remoteAccessPeers)
        {
            lock (_syncRoot)
            {
                // ToList reads the peer sequence once, so the stored set is not affected by later
                // changes to the caller's collection.
                var desired = new MeshnetRuleSet(
                    blockMeshnetRuleName,
                    passRemoteAccessRuleName,
                    groupName,
                    remoteAccessPeers.ToList());

                RunInTransaction(transaction =>
                {
                    // The block filter is ensured on every call, even when the pass filters are
                    // kept, so it is restored if it went missing.
                    EnsureMeshnetDefaultBlock(transaction, desired.BlockRuleName);
                    // The shortcut needs both a matching last applied set and FiltersPresent on
                    // the tracked ids; a match alone is not enough, so filters removed from the
                    // engine get rebuilt.
                    if (desired.Matches(_appliedMeshnetRemoteAccess) && FiltersPresent(transaction, _ruleIdsMeshnetPassRemoteAccess))
                    {
                        return;
                    }

                    DeleteFilters(transaction, _ruleIdsMeshnetPassRemoteAccess);
                    MeshnetAllowPeers(transaction, desired);
                });

                // Reached only when RunInTransaction returns normally; a throw skips it and the
                // cached state stays as it was.
                _appliedMeshnetRemoteAccess = desired;
            }
        }

        public void CloseMeshnetRemoteAccess()
        {
            lock (_syncRoot)
            {
                RunInTransaction(transaction => DeleteFilters(transaction, _ruleIdsMeshnetPassRemoteAccess));
                // With the cache cleared, a later AllowMeshnetRemoteAccess with the same input
                // rebuilds the filters.
                _appliedMeshnetRemoteAccess = null;
            }
        }

        public void AllowMeshnetMelranexDrop(
            string blockMeshnetRuleName,
            string passMelranexDropPeersRuleName,
            string groupName,
            IEnumerable<IPAddress> melranexDropPeers)
        {
            // Checked before locking, because the peer filters built below carry the listener
            // process image as a condition.
            if (string.IsNullOrWhiteSpace(_processNameMelranexDropListener))
            {
                throw new InvalidOperationException("MelranexDrop Listener process not set");
            }

            lock (_syncRoot)
            {
                var desired = new MeshnetRuleSet(
                    blockMeshnetRuleName,
                    passMelranexDropPeersRuleName,
                    groupName,
                    melranexDropPeers.ToList());

                RunInTransaction(transaction =>
                {
                    EnsureMeshnetDefaultBlock(transaction, desired.BlockRuleName);
                    if (desired.Matches(_appliedMeshnetMelranexDrop) && FiltersPresent(transaction, _ruleIdsMeshnetPassMelranexDropPeers))
                    {
                        return;
                    }

                    DeleteFilters(transaction, _ruleIdsMeshnetPassMelranexDropPeers);
                    // With an empty peer list the old filters are still deleted and none are
                    // added, yet the set is cached as applied.
                    MelranexDropAllowPeers(transaction, desired);
                });

                _appliedMeshnetMelranexDrop = desired;
            }
        }

        public void CloseMeshnetMelranexDrop()
        {
            lock (_syncRoot)
            {
                RunInTransaction(transaction => DeleteFilters(transaction, _ruleIdsMeshnetPassMelranexDropPeers));
                _appliedMeshnetMelranexDrop = null;
            }
        }

        public void RemoveAllMeshnetAndMelranexDropRules()
        {
            lock (_syncRoot)
            {
                // A single transaction, so a failed delete doesn't leave the state half-removed: on failure
                // RunInTransaction restores it and the retained ids still let the next call delete the filters.
                RunInTransaction(transaction =>
                {
                    // Pass filters are deleted before the shared default block, all within the one
                    // transaction.
                    DeleteFilters(transaction, _ruleIdsMeshnetPassMelranexDropListener);
                    DeleteFilters(transaction, _ruleIdsMeshnetPassMelranexDropPeers);
                    DeleteFilters(transaction, _ruleIdsMeshnetPassRemoteAccess);
                    // The default block is deleted through its constant identifier, because no
                    // list tracks it.
                    FilteringEngine.DeleteFilter(transaction, WfpConstantIdentifiers.Meshnet.DefaultBlock.ALE_AUTH_RECV_ACCEPT_V4);
                });

                _appliedMeshnetRemoteAccess = null;
                _appliedMeshnetMelranexDrop = null;
            }
        }

        // Runs the changes in a single WFP transaction; on failure the rule state captured here is
        // restored, since the caller only commits its own state on success.
        private void RunInTransaction(Action<FilteringEngine.Transaction> configure)
        {
            lock (_syncRoot)
            {
                // Snapshot taken before the transaction so the lists can return to what they held
                // before configure added or removed ids.
                var previousState = CaptureState();
                try
                {
                    using (var transaction = WfpEngine.BeginTransaction())
                    {
                        configure(transaction);
                        // Reached only when configure returns without throwing.
                        transaction.Success();
                    }
                }
                catch
                {
                    // Restores the lists and the name, then rethrows so callers skip updating
                    // their applied state.
                    RestoreState(previousState);
                    throw;
                }
            }
        }

        private MeshnetAndMelranexDropState CaptureState()
        {
            // ToList makes new lists, so later Add calls on the fields do not alter the snapshot.
            return new MeshnetAndMelranexDropState(
                _ruleIdsMeshnetPassRemoteAccess.ToList(),
                _ruleIdsMeshnetPassMelranexDropPeers.ToList(),
                _ruleIdsMeshnetPassMelranexDropListener.ToList(),
                _ruleNameMeshnetPassMelranexDropListener);
        }

        private void RestoreState(MeshnetAndMelranexDropState state)
        {
            // Replace refills the existing readonly lists in place instead of assigning new ones.
            Replace(_ruleIdsMeshnetPassRemoteAccess, state.PassRemoteAccess);
            Replace(_ruleIdsMeshnetPassMelranexDropPeers, state.PassMelranexDropPeers);
            Replace(_ruleIdsMeshnetPassMelranexDropListener, state.PassMelranexDropListener);
            _ruleNameMeshnetPassMelranexDropListener = state.NamePassMelranexDropListener;
        }

        private static void Replace(List<IWfpRuleIdentifier> target, List<IWfpRuleIdentifier> source)
        {
            target.Clear();
            target.AddRange(source);
        }

        // Meshnet traffic is default-blocked, so the pass filters allow a peer subset.
        private void EnsureMeshnetDefaultBlock(
            FilteringEngine.Transaction transaction,
            string blockRuleName)
        {
            // The constant identifier makes this the same filter on every call, shared by the
            // remote access and the drop peer paths.
            var id = new WfpRuleIdentifier(blockRuleName, null, WfpConstantIdentifiers.Meshnet.DefaultBlock.ALE_AUTH_RECV_ACCEPT_V4);
            WfpEngine.EnsureFilterInV4(
                transaction,
                id,
                FWPM_FILTER_FLAGS.FWPM_FILTER_FLAG_NONE,
                false,
                null,
                null,
                ["100.64.0.0/10"],
                null);
        }

        private void MeshnetAllowPeers(
            FilteringEngine.Transaction transaction,
            MeshnetRuleSet rules)
        {
            // No peers means no filter is added and the remote access list stays empty, leaving
            // only the default block.
            var peers = AddressHelper.ConvertToStrings(rules.Peers);

            if (peers.Length == 0)
            {
                return;
            }

            // Inbound and outbound filters share the pass rule name but get separate identifiers,
            // one per direction, each tracked for deletion.
            var ruleIdIn = new WfpRuleIdentifier(rules.PassRuleName);
            WfpEngine.AddFilterInV4(
                transaction,
                ruleIdIn,
                FWPM_FILTER_FLAGS.FWPM_FILTER_FLAG_NONE,
                true,
                (byte[]?)null,
                (string[]?)null,
                peers,
                (string[]?)null);
            _ruleIdsMeshnetPassRemoteAccess.Add(ruleIdIn);

            var ruleIdOut = new WfpRuleIdentifier(rules.PassRuleName);
            WfpEngine.AddFilterOutV4(
                transaction,
                ruleIdOut,
                FWPM_FILTER_FLAGS.FWPM_FILTER_FLAG_NONE,
                true,
                (byte[]?)null,
                (string[]?)null,
                peers,
                (string[]?)null);
            _ruleIdsMeshnetPassRemoteAccess.Add(ruleIdOut);
        }

        // Both filters are scoped to the listener process image.
        private void MelranexDropAllowListener(FilteringEngine.Transaction transaction)
        {
            // Same fixed port as in MelranexDropAllowPeers. The filter conditions take it as the
            // string "49111".
            ushort port = MeshnetDefines.MELRANEX_DROP_TCP_PORT;

            var conditionIpLocalPort = port.ToString();

            // The listener process path is guaranteed present by the caller.
            if (string.IsNullOrWhiteSpace(_processNameMelranexDropListener))
            {
                return;
            }

            // Inbound filter matches TCP, the port string, no address condition and the listener
            // image; the outbound call passes null at the port position and the port one argument
            // later.
            var ruleIdIn = new WfpRuleIdentifier(_ruleNameMeshnetPassMelranexDropListener);
            WfpEngine.AddFilterInV4(
                transaction,
                ruleIdIn,
                FWPM_FILTER_FLAGS.FWPM_FILTER_FLAG_NONE,
                true,
                [(byte)ProtocolType.Tcp],
                [conditionIpLocalPort],
                (string[]?)null,
                [_processNameMelranexDropListener]);
            _ruleIdsMeshnetPassMelranexDropListener.Add(ruleIdIn);

            var ruleIdOut = new WfpRuleIdentifier(_ruleNameMeshnetPassMelranexDropListener);
            WfpEngine.AddFilterOutV4(
                transaction,
                ruleIdOut,
                FWPM_FILTER_FLAGS.FWPM_FILTER_FLAG_NONE,
                true,
                [(byte)ProtocolType.Tcp],
                (string[]?)null,
                [conditionIpLocalPort],
                [_processNameMelranexDropListener]);
            _ruleIdsMeshnetPassMelranexDropListener.Add(ruleIdOut);
        }

        private void MelranexDropAllowPeers(
            FilteringEngine.Transaction transaction,
            MeshnetRuleSet rules)
        {
            ushort port = MeshnetDefines.MELRANEX_DROP_TCP_PORT;

            var conditionIpLocalPort = port.ToString();

            // Same order as MeshnetAllowPeers, but the filters also match TCP, the fixed port and
            // the listener image, and their ids go to the drop peer list.
            var melranexDropPeers = AddressHelper.ConvertToStrings(rules.Peers);
            if (melranexDropPeers.Length == 0)
            {
                return;
            }

            var ruleIdIn = new WfpRuleIdentifier(rules.PassRuleName);
            WfpEngine.AddFilterInV4(
                transaction,
                ruleIdIn,
                FWPM_FILTER_FLAGS.FWPM_FILTER_FLAG_NONE,
                true,
                [(byte)ProtocolType.Tcp],
                [conditionIpLocalPort],
                melranexDropPeers,
                [_processNameMelranexDropListener]);
            _ruleIdsMeshnetPassMelranexDropPeers.Add(ruleIdIn);

            var ruleIdOut = new WfpRuleIdentifier(rules.PassRuleName);
            // The outbound call spreads the port string and the peer addresses into one array, so
            // the port plus two peers yields three entries.
            WfpEngine.AddFilterOutV4(
                transaction,
                ruleIdOut,
                FWPM_FILTER_FLAGS.FWPM_FILTER_FLAG_NONE,
                true,
                [(byte)ProtocolType.Tcp],
                (string[]?)null,
                [conditionIpLocalPort, .. melranexDropPeers],
                [_processNameMelranexDropListener]);
            _ruleIdsMeshnetPassMelranexDropPeers.Add(ruleIdOut);
        }

        // The whole replaceable state.
        private sealed record MeshnetAndMelranexDropState(
            List<IWfpRuleIdentifier> PassRemoteAccess,
            List<IWfpRuleIdentifier> PassMelranexDropPeers,
            List<IWfpRuleIdentifier> PassMelranexDropListener,
            string NamePassMelranexDropListener);

        // A desired Meshnet or MelranexDrop allow, kept so the same input can be shortcut. The peers are compared
        // as a set so the same set matches whatever order it arrives in.
        internal sealed record MeshnetRuleSet(
            string BlockRuleName,
            string PassRuleName,
            string GroupName,
            IReadOnlyList<IPAddress> Peers)
        {
            public bool Matches(MeshnetRuleSet? applied)
            {
                // Count is compared before building a set; for example applied [A, B] and desired
                // [B, A] both have 2 entries and equal sets, so they match, while [A, A] and [A,
                // B] have equal counts but different sets and do not match.
                return applied is not null
                       && applied.BlockRuleName == BlockRuleName
                       && applied.PassRuleName == PassRuleName
                       && applied.GroupName == GroupName
                       && applied.Peers.Count == Peers.Count
                       // Order-insensitive.
                       && new HashSet<IPAddress>(applied.Peers).SetEquals(Peers);
            }
        }
    }
}
