/*
 * Implements IFirewall over Windows Firewall rules by forwarding each call to one of two
 * configurators created with the instance: one for UDP port rules, one for meshnet and Melranex
 * drop rules. The public meshnet methods are virtual and call protected overloads that pass
 * installBlockingRules and, for the Allow methods, installPermissiveRules, all true here. A
 * subclass can therefore override them to change which kinds of rules get installed. Dispose,
 * whether called from code or from the finalizer, disposes both configurators once.
 */
using System;
using System.Collections.Generic;
using System.Net;
using BrareVan.Liberation.Network.Firewall.WindowsFirewallComponents;

namespace BrareVan.Liberation.Network.Firewall;

public class WindowsFirewall : IFirewall
{
    /// <summary>
    /// Set in the finally block of Dispose, so the configurators are disposed at most once.
    /// </summary>
    private bool _disposed;

    /// <summary>
    /// Both configurators are created at field initialization and live until Dispose.
    /// </summary>
    private readonly MeshnetAndMelranexDropConfigurator _meshnetAndMelranexDropConfigurator =
        new MeshnetAndMelranexDropConfigurator();

    private readonly UdpPortConfigurator _portConfigurator = new UdpPortConfigurator();

    public WindowsFirewall()
    {
    }

    ~WindowsFirewall()
    {
        Dispose(false);
    }

    public void EnableFirewallUdpPortsForSpecificExecutable(
        string processImageFileName,
        string ruleName,
        string groupName)
    {
        _portConfigurator.EnableFirewallUdpPortsForSpecificExecutable(
            processImageFileName,
            ruleName,
            groupName);
    }

    public void DeleteFirewallUdpPortsForSpecificExecutable(
        string ruleName)
    {
        _portConfigurator.DeleteFirewallUdpPortsForSpecificExecutable(ruleName);
    }

    public void PreventWireGuardServerRoaming(
        string processImageFileName,
        string ruleName,
        string groupName,
        IPEndPoint desiredServer,
        IEnumerable<IPEndPoint> blockServers)
    {
    }

    public void DeleteWireGuardServerRoaming()
    {
    }

    /// <summary>
    /// These two query and change the listener block through the configurator, and its bool or uint
    /// result is passed back unchanged.
    /// </summary>
    public bool IsMelranexDropListenerBlocked(string melranexDropListenerProcessImageFileName, string groupName)
    {
        return _meshnetAndMelranexDropConfigurator.IsMelranexDropListenerBlocked(
            melranexDropListenerProcessImageFileName,
            groupName);
    }

    public uint RemoveMelranexDropListenerBlock(string melranexDropListenerProcessImageFileName, string groupName)
    {
        return _meshnetAndMelranexDropConfigurator.RemoveMelranexDropListenerBlock(
            melranexDropListenerProcessImageFileName,
            groupName);
    }

    public void SetMelranexDropListenerProcess(string melranexDropListenerProcessImageFileName)
    {
        _meshnetAndMelranexDropConfigurator.SetMelranexDropListenerProcess(
            melranexDropListenerProcessImageFileName);
    }

    public void AllowMelranexDropListener(string passMelranexDropListenerRuleName, string groupName)
    {
        _meshnetAndMelranexDropConfigurator.AllowMelranexDropListener(
            passMelranexDropListenerRuleName,
            groupName);
    }

    public void CloseMelranexDropListener()
    {
        _meshnetAndMelranexDropConfigurator.CloseMelranexDropListener();
    }

    /// <summary>
    /// The default installs both blocking and permissive rules. Overriding this method is how a
    /// subclass changes that mix without repeating the configurator call.
    /// </summary>
    public virtual void AllowMeshnetRemoteAccess(
        string blockMeshnetRuleName,
        string passRemoteAccessRuleName,
        string groupName,
        IEnumerable<IPAddress> remoteAccessPeers)
    {
        AllowMeshnetRemoteAccess(
            blockMeshnetRuleName,
            passRemoteAccessRuleName,
            groupName,
            remoteAccessPeers,
            installBlockingRules: true,
            installPermissiveRules: true);
    }

    /// <summary>
    /// Both flags go straight to the configurator, which decides what each one installs.
    /// </summary>
    protected void AllowMeshnetRemoteAccess(
        string blockMeshnetRuleName,
        string passRemoteAccessRuleName,
        string groupName,
        IEnumerable<IPAddress> remoteAccessPeers,
        bool installBlockingRules,
        bool installPermissiveRules)
    {
        _meshnetAndMelranexDropConfigurator.AllowMeshnetRemoteAccess(
            blockMeshnetRuleName,
            passRemoteAccessRuleName,
            groupName,
            remoteAccessPeers,
            installBlockingRules,
            installPermissiveRules);
    }

    public virtual void CloseMeshnetRemoteAccess()
    {
        CloseMeshnetRemoteAccess(installBlockingRules: true);
    }

    /// <summary>
    /// The close path takes only the blocking flag; there is no permissive flag to pass on close.
    /// </summary>
    protected void CloseMeshnetRemoteAccess(bool installBlockingRules)
    {
        _meshnetAndMelranexDropConfigurator.CloseMeshnetRemoteAccess(installBlockingRules);
    }

    public virtual void AllowMeshnetMelranexDrop(
        string blockMeshnetRuleName,
        string passMelranexDropPeersRuleName,
        string groupName,
        IEnumerable<IPAddress> melranexDropPeers)
    {
        AllowMeshnetMelranexDrop(
            blockMeshnetRuleName,
            passMelranexDropPeersRuleName,
            groupName,
            melranexDropPeers,
            installBlockingRules: true,
            installPermissiveRules: true);
    }

    protected void AllowMeshnetMelranexDrop(
        string blockMeshnetRuleName,
        string passMelranexDropPeersRuleName,
        string groupName,
        IEnumerable<IPAddress> melranexDropPeers,
        bool installBlockingRules,
        bool installPermissiveRules)
    {
        _meshnetAndMelranexDropConfigurator.AllowMeshnetMelranexDrop(
            blockMeshnetRuleName,
            passMelranexDropPeersRuleName,
            groupName,
            melranexDropPeers,
            installBlockingRules,
            installPermissiveRules);
    }

    public virtual void CloseMeshnetMelranexDrop()
    {
        CloseMeshnetMelranexDrop(installBlockingRules: true);
    }

    protected void CloseMeshnetMelranexDrop(bool installBlockingRules)
    {
        _meshnetAndMelranexDropConfigurator.CloseMeshnetMelranexDrop(installBlockingRules);
    }

    /// <summary>
    /// Not virtual, so the same full removal runs for every subclass.
    /// </summary>
    public void RemoveAllMeshnetAndMelranexDropRules()
    {
        _meshnetAndMelranexDropConfigurator.RemoveAllMeshnetAndMelranexDropRules();
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// The same disposal runs for disposing true and false, so the finalizer also disposes the
    /// configurators.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (_disposed)
        {
            return;
        }

        try
        {
            _portConfigurator.Dispose();
            _meshnetAndMelranexDropConfigurator.Dispose();
        }
        finally
        {
            _disposed = true;
        }
    }
}

/// <summary>
/// The message carries the inner exception's HResult as eight uppercase hex digits; for example,
/// HResult -2147024891 prints as "WinFW HRESULT 0x80070005".
/// </summary>
public class WindowsFirewallException : FirewallException
{
    public WindowsFirewallException(Exception innerException) :
        base(
            $"WinFW HRESULT 0x{innerException.HResult:X8}",
            innerException)
    {
    }
}
