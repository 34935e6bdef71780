/*
 * Coordinates the kill switch components around one FilteringEngine per instance. Each public
 * operation runs its steps in one transaction, marked successful only after every step has
 * returned. Apply and ApplyPersistent first remove every key of every component, then add base
 * deny filters, local network permits, remote IP permits, adapter unblocks and process permits.
 * Reapplying therefore replaces earlier rules instead of stacking on them. Disposal clears
 * non-persistent filters through a fresh engine.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using BrareVan.Liberation.Network.Firewall.KillSwitch.Components;
using BrareVan.Liberation.Network.Firewall.WFP;
using BrareVan.Liberation.Network.Firewall.WFP.Engine;

namespace BrareVan.Liberation.Network.Firewall.KillSwitch
{
    public class LeakBlockAndKillSwitch : ILeakBlockAndKillSwitch, IDisposable
    {
        /// <summary>
        /// Created with the object and passed to all seven components in the constructor, so all
        /// their filters go through one engine.
        /// </summary>
        private readonly FilteringEngine _wfpEngine =
            new(1, 2);
        
        private readonly BaseBlock _baseBlock;
        private readonly LoopbackPermissions _loopbackPermissions;
        private readonly LocalhostPermissions _localhostPermissions;
        private readonly LanPermissions _lanPermissions;
        private readonly RemoteIpPermissions _remoteIpPermissions;
        private readonly VpnAdapterUnblock _vpnAdapterUnblock;
        private readonly ProcessPermissions _processPermissions;

        /// <summary>
        /// Set after the first cleanup so that later Dispose calls return at once.
        /// </summary>
        private bool _disposed;

        public LeakBlockAndKillSwitch()
        {
            _baseBlock = new BaseBlock(_wfpEngine);
            _loopbackPermissions = new LoopbackPermissions(_wfpEngine);
            _localhostPermissions = new LocalhostPermissions(_wfpEngine);
            _lanPermissions = new LanPermissions(_wfpEngine);
            _remoteIpPermissions = new RemoteIpPermissions(_wfpEngine);
            _vpnAdapterUnblock = new VpnAdapterUnblock(_wfpEngine);
            _processPermissions = new ProcessPermissions(_wfpEngine);
        }

        /// <summary>
        /// Runs the same cleanup as Dispose, since Dispose(bool) does not branch on disposing;
        /// Dispose suppresses this finalizer.
        /// </summary>
        ~LeakBlockAndKillSwitch()
        {
            Dispose(disposing: false);
        }

        /// <summary>
        /// If registration throws a WFPException with this exact HResult, Unregister removes all
        /// component filters and unregisters, and registration is tried once more. A second
        /// failure, or any other exception, reaches the caller.
        /// </summary>
        public void Initialize()
        {
            try
            {
                InitializeWfp();
            }
            catch (WFPException ex) when (ex.HResult == unchecked((int)0x80320016))
            {
                Unregister();
                InitializeWfp();
            }
        }

        /// <summary>
        /// Resolves interface names to LUIDs through NetworkInterfaceLuids, then runs the LUID
        /// overload.
        /// </summary>
        public void Apply(string ruleName,
            string ruleDescription,
            string[] whitelistedAppsExecutables,
            string[] whitelistedInterfacesInfo,
            IPAddress[] whitelistedIps,
            bool allowIncomingConnections)
        {
            var whitelistedInterfaceLuids = NetworkInterfaceLuids.GetInterfaceLuidsFromNames(whitelistedInterfacesInfo);

            Apply(ruleName,
                ruleDescription,
                whitelistedAppsExecutables,
                whitelistedInterfaceLuids,
                whitelistedIps,
                allowIncomingConnections);
        }

        /// <summary>
        ///     Applies non-persistent actions.
        /// </summary>
        public void Apply(string ruleName,
            string ruleDescription,
            string[] whitelistedAppsExecutables,
            ulong[] whitelistedInterfaceLuids,
            IPAddress[] whitelistedIps,
            bool allowIncomingConnections)
        {
            // Removal and addition share one transaction, so old and new rules are committed
            // together. If any step throws, Success is never reached.
            using (var transaction = _wfpEngine.BeginTransaction())
            {
                // Clearing every key first means a shorter whitelist leaves no stale permits
                // behind.
                Disable(transaction);

                EnableTransient(transaction,
                    ruleName,
                    ruleDescription,
                    whitelistedAppsExecutables,
                    whitelistedInterfaceLuids,
                    whitelistedIps,
                    allowIncomingConnections);

                transaction.Success();
            }
        }

        public void ApplyPersistent(string ruleName,
            string ruleDescription,
            string[] whitelistedAppsExecutables,
            string[] whitelistedInterfacesInfo,
            IPAddress[] whitelistedIps,
            bool allowIncomingConnections)
        {
            // Same name-to-LUID resolution as the transient overload, then the persistent LUID
            // overload runs.
            var whitelistedInterfaceLuids = NetworkInterfaceLuids.GetInterfaceLuidsFromNames(whitelistedInterfacesInfo);

            ApplyPersistent(ruleName,
                ruleDescription,
                whitelistedAppsExecutables,
                whitelistedInterfaceLuids,
                whitelistedIps,
                allowIncomingConnections);
        }

        public void ApplyPersistent(string ruleName,
            string ruleDescription,
            string[] whitelistedAppsExecutables,
            ulong[] whitelistedInterfaceLuids,
            IPAddress[] whitelistedIps,
            bool allowIncomingConnections)
        {
            // Same remove-then-add sequence as Apply, but it uses the persistent path in one
            // transaction.
            using (var transaction = _wfpEngine.BeginTransaction())
            {
                Disable(transaction);

                EnablePersistent(transaction,
                    ruleName,
                    ruleDescription,
                    whitelistedAppsExecutables,
                    whitelistedInterfaceLuids,
                    whitelistedIps,
                    allowIncomingConnections);

                transaction.Success();
            }
        }

        public void Disable()
        {
            // Removes all component filters in a transaction of its own; WFP registration is left
            // in place.
            using var transaction = _wfpEngine.BeginTransaction();
            Disable(transaction);
            transaction.Success();
        }

        public void Unregister()
        {
            // Filters are deleted before unregistering, inside the same transaction.
            using var transaction = _wfpEngine.BeginTransaction();
            Disable(transaction);
            _wfpEngine.UnregisterAtWfp(transaction);
            transaction.Success();
        }

        private void InitializeWfp()
        {
            using var transaction = _wfpEngine.BeginTransaction();
            _wfpEngine.RegisterAtWfp(transaction);
            transaction.Success();
        }

        private void EnablePersistent(FilteringEngine.Transaction transaction,
            string ruleName,
            string ruleDescription,
            string[] whitelistedAppsExecutables,
            ulong[] whitelistedInterfaceLuids,
            IPAddress[] whitelistedIps,
            bool allowIncomingConnections)
        {
            // The base deny filters are added first, then the permits. All five steps receive the
            // same rule name and description.
            _baseBlock.EnablePersistent(transaction, ruleName, ruleDescription, allowIncomingConnections);
            EnablePersistentLocalNetworkPermissions(transaction, ruleName, ruleDescription);
            // Remote IPs and adapters have no separate persistent variant; EnableTransient makes
            // the same calls.
            EnableSpecificRemoteIps(transaction, ruleName, ruleDescription, whitelistedIps);
            EnableSpecificAdapters(transaction, ruleName, ruleDescription, whitelistedInterfaceLuids);
            _processPermissions.EnablePersistent(transaction, ruleName, ruleDescription, whitelistedAppsExecutables);
        }

        private void EnableTransient(FilteringEngine.Transaction transaction,
            string ruleName,
            string ruleDescription,
            string[] whitelistedAppsExecutables,
            ulong[] whitelistedInterfaceLuids,
            IPAddress[] whitelistedIps,
            bool allowIncomingConnections)
        {
            _baseBlock.EnableTransient(transaction, ruleName, ruleDescription, allowIncomingConnections);
            EnableTransientLocalNetworkPermissions(transaction, ruleName, ruleDescription);
            EnableSpecificRemoteIps(transaction, ruleName, ruleDescription, whitelistedIps);
            EnableSpecificAdapters(transaction, ruleName, ruleDescription, whitelistedInterfaceLuids);
            _processPermissions.EnableTransient(transaction, ruleName, ruleDescription, whitelistedAppsExecutables);
        }

        /// <summary>
        /// Clears the loopback, localhost and LAN permit components.
        /// </summary>
        private void RemoveLocalNetworkPermissions(FilteringEngine.Transaction transaction)
        {
            _loopbackPermissions.Remove(transaction);
            _localhostPermissions.Remove(transaction);
            _lanPermissions.Remove(transaction);
        }

        private void Disable(FilteringEngine.Transaction transaction)
        {
            _baseBlock.Remove(transaction);
            RemoveLocalNetworkPermissions(transaction);
            _remoteIpPermissions.Remove(transaction);
            _vpnAdapterUnblock.Remove(transaction);
            _processPermissions.Remove(transaction);
        }

        private void EnablePersistentLocalNetworkPermissions(FilteringEngine.Transaction transaction, string ruleName,
            string ruleDescription)
        {
            _loopbackPermissions.EnablePersistent(transaction, ruleName, ruleDescription);
            _localhostPermissions.EnablePersistent(transaction, ruleName, ruleDescription);
            _lanPermissions.EnablePersistent(transaction, ruleName, ruleDescription);
        }

        private void EnableTransientLocalNetworkPermissions(FilteringEngine.Transaction transaction, string ruleName,
            string ruleDescription)
        {
            _loopbackPermissions.EnableTransient(transaction, ruleName, ruleDescription);
            _localhostPermissions.EnableTransient(transaction, ruleName, ruleDescription);
            _lanPermissions.EnableTransient(transaction, ruleName, ruleDescription);
        }

        private void EnableSpecificRemoteIps(FilteringEngine.Transaction transaction, string ruleName,
            string ruleDescription, IPAddress[] whitelistedIps)
        {
            // An empty list adds no remote IP filters at all. A null array throws
            // NullReferenceException here.
            if (whitelistedIps.Length == 0)
            {
                return;
            }

            var ipV4 = whitelistedIps.Where(a => a.AddressFamily == AddressFamily.InterNetwork).ToArray();
            var ipV6 = whitelistedIps.Where(a => a.AddressFamily == AddressFamily.InterNetworkV6).ToArray();

            _remoteIpPermissions.Enable(transaction, ruleName, ruleDescription, ipV4, ipV6);
        }

        private void EnableSpecificAdapters(FilteringEngine.Transaction transaction, string ruleName,
            string ruleDescription, ulong[] adapterLuids)
        {
            // With no LUIDs, the adapter component is never called.
            if (adapterLuids.Length == 0)
            {
                return;
            }

            _vpnAdapterUnblock.Enable(transaction, ruleName, ruleDescription, adapterLuids);
        }

        /// <summary>
        /// Uses a new engine with the same constructor arguments rather than _wfpEngine. Every
        /// exception is swallowed, so this cleanup never throws during disposal or finalization.
        /// </summary>
        private static void CleanUpNonPersistentRulesOnDispose()
        {
            try
            {
                var wfpEngine = new FilteringEngine(1, 2);

                using var transaction = wfpEngine.BeginTransaction();
                wfpEngine.ClearNonPersistentFilters(transaction);
                transaction.Success();
            }
            catch (Exception)
            {
            }
        }

        #region IDisposable

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            try
            {
                CleanUpNonPersistentRulesOnDispose();
            }
            finally
            {
                // Set in finally so that the instance counts as disposed even if cleanup throws.
                _disposed = true;
            }
        }

        #endregion
    }
}
