/*
 * Fans each firewall operation out to an ordered list of backends built by the constructor:
 * optionally a Windows firewall backend in permissions-only or full form, then an initialized WFP
 * backend. Methods that take an exceptions list go through the public Execute, which calls every
 * backend in list order, records any exception and moves on, so one failing backend does not stop
 * the rest. Query methods merge the answers from each backend, OR-ing booleans and summing counts.
 * SetMelranexDropListenerProcess and disposal use the private Execute instead, where the first
 * exception escapes and later backends are skipped. After disposal the list is empty, so further
 * calls reach no backend.
 */
using System;
using System.Collections.Generic;
using System.Net;

namespace BrareVan.Liberation.Network.Firewall;

public class FirewallManagement : IFirewallManagement, IDisposable
{
    /// <summary>
    /// Call order for every operation; with both flags set, the Windows backend always runs before
    /// the WFP backend.
    /// </summary>
    private readonly List<IFirewall> _proxy = [];

    public FirewallManagement(bool useWindowsFirewall = true, bool windowsFirewallPermissionsOnly = true, bool useWfpFirewall = true)
    {
        // The order of items in the proxy list is important. Each firewall should be able to modify
        // on its own and the firewalls invoked in the order they appear in the proxy list. Do not alter the order unless
        // it's absolutely necessary.
        if (useWindowsFirewall)
        {
            _proxy.Add(windowsFirewallPermissionsOnly ? new WindowsFirewallPermissionsOnly() : new WindowsFirewall());
        }

        if (useWfpFirewall)
        {
            var wfpFirewall = new WfpFirewall();
            // Initialize runs before the backend joins the list, so if it throws, the exception
            // leaves the constructor and no WFP backend is added.
            wfpFirewall.Initialize();

            _proxy.Add(wfpFirewall);
        }
    }

    ~FirewallManagement()
    {
        Dispose(false);
    }

    public void EnableFirewallUdpPortsForSpecificExecutable(string processImageFileName, string ruleName, string groupName, List<Exception> exceptions)
    {
        Execute(proxy => proxy.EnableFirewallUdpPortsForSpecificExecutable(processImageFileName, ruleName, groupName),
            exceptions);
    }

    public void DeleteFirewallUdpPortsForSpecificExecutable(string ruleName, List<Exception> exceptions)
    {
        Execute(proxy => proxy.DeleteFirewallUdpPortsForSpecificExecutable(ruleName),
            exceptions);
    }

    public void PreventWireGuardServerRoaming(string processImageFileName, string ruleName, string groupName,
        IPEndPoint desiredServer, IEnumerable<IPEndPoint> blockServers, List<Exception> exceptions)
    {
        Execute(proxy => proxy.PreventWireGuardServerRoaming(processImageFileName, ruleName, groupName,
            desiredServer, blockServers), exceptions);
    }

    public void DeleteWireGuardServerRoaming(List<Exception> exceptions)
    {
        Execute(proxy => proxy.DeleteWireGuardServerRoaming(), exceptions);
    }

    public void AllowMeshnetRemoteAccess(string blockMeshnetRuleName, string passRemoteAccessRuleName,
        string groupName, IEnumerable<IPAddress> remoteAccessPeers, List<Exception> exceptions)
    {
        Execute(proxy => proxy.AllowMeshnetRemoteAccess(blockMeshnetRuleName, passRemoteAccessRuleName, groupName,
            remoteAccessPeers), exceptions);
    }

    public void CloseMeshnetRemoteAccess(List<Exception> exceptions)
    {
        Execute(proxy => proxy.CloseMeshnetRemoteAccess(), exceptions);
    }

    public bool IsMelranexDropListenerBlocked(string melranexDropListenerProcessImageFileName, string groupName, List<Exception> exceptions)
    {
        var blockDetected = false;
        // Every backend is asked and the answers are OR-ed: false from the Windows backend and
        // true from WFP gives true; a backend that throws adds nothing to the result.
        Execute(proxy => blockDetected |= proxy.IsMelranexDropListenerBlocked(melranexDropListenerProcessImageFileName, groupName), exceptions);

        return blockDetected;
    }

    public uint RemoveMelranexDropListenerBlock(string melranexDropListenerProcessImageFileName, string groupName, List<Exception> exceptions)
    {
        uint blockDetected = 0;
        // Counts from each backend are added, e.g. 2 from one and 3 from the other return 5; a
        // backend that throws adds nothing.
        Execute(proxy => blockDetected += proxy.RemoveMelranexDropListenerBlock(melranexDropListenerProcessImageFileName, groupName), exceptions);

        return blockDetected;
    }

    public void SetMelranexDropListenerProcess(string melranexDropListenerProcessImageFileName)
    {
        // No exceptions list here, so an exception from the first backend propagates and the
        // second is never called.
        Execute(proxy => proxy.SetMelranexDropListenerProcess(melranexDropListenerProcessImageFileName));
    }

    public void AllowMelranexDropListener(string passMelranexDropListenerRuleName, string groupName,
        List<Exception> exceptions)
    {
        Execute(proxy => proxy.AllowMelranexDropListener(passMelranexDropListenerRuleName, groupName),
            exceptions);
    }

    public void CloseMelranexDropListener(List<Exception> exceptions)
    {
        Execute(proxy => proxy.CloseMelranexDropListener(), exceptions);
    }

    public void AllowMeshnetMelranexDrop(string blockMeshnetRuleName, string passMelranexDropPeersRuleName,
        string groupName, IEnumerable<IPAddress> melranexDropPeers, List<Exception> exceptions)
    {
        Execute(proxy => proxy.AllowMeshnetMelranexDrop(blockMeshnetRuleName, passMelranexDropPeersRuleName, groupName,
            melranexDropPeers), exceptions);
    }

    public void CloseMeshnetMelranexDrop(List<Exception> exceptions)
    {
        Execute(proxy => proxy.CloseMeshnetMelranexDrop(), exceptions);
    }

    public void RemoveAllMeshnetAndMelranexDropRules(List<Exception> exceptions)
    {
        Execute(proxy => proxy.RemoveAllMeshnetAndMelranexDropRules(), exceptions);
    }

    private void Execute(Action<IFirewall> firewallAction)
    {
        foreach (IFirewall proxy in _proxy)
        {
            firewallAction(proxy);
        }
    }

    /// <summary>
    /// exceptions is only touched when an action throws, so a null list goes unnoticed until a
    /// failure, at which point Add throws from inside the catch.
    /// </summary>
    public void Execute(Action<IFirewall> firewallAction, IList<Exception> exceptions)
    {
        foreach (IFirewall proxy in _proxy)
        {
            try
            {
                firewallAction(proxy);
            }
            catch (Exception exception)
            {
                exceptions.Add(exception);
                continue;
            }
        }
    }

    public void Dispose()
    {
        Dispose(true);
        // The backends are already disposed, so the finalizer has nothing left to do.
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        // Clearing afterwards means a repeated Dispose or any later operation iterates an empty
        // list; if a backend's Dispose throws, the list is left as it was.
        Execute(proxy => proxy.Dispose());
        _proxy.Clear();
    }
}
