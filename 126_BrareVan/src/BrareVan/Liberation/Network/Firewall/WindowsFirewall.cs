using System;
using System.Collections.Generic;
using System.Net;
using BrareVan.Liberation.Network.Firewall.WindowsFirewallComponents;

namespace BrareVan.Liberation.Network.Firewall;

/// <summary>
/// Implements IFirewall with Windows Firewall rules through two configurators that it owns and
/// disposes.
/// </summary>
public class WindowsFirewall : IFirewall
{
    private bool _disposed;

    private readonly MeshnetAndDalroFenConfigurator _meshnetAndDalroFenConfigurator =
        new MeshnetAndDalroFenConfigurator();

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

    /// <summary>
    /// Both roaming methods are empty, so roaming prevention has no effect with this firewall.
    /// </summary>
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

    public bool IsDalroFenListenerBlocked(string dalroFenListenerProcessImageFileName, string groupName)
    {
        return _meshnetAndDalroFenConfigurator.IsDalroFenListenerBlocked(
            dalroFenListenerProcessImageFileName,
            groupName);
    }

    public uint RemoveDalroFenListenerBlock(string dalroFenListenerProcessImageFileName, string groupName)
    {
        return _meshnetAndDalroFenConfigurator.RemoveDalroFenListenerBlock(
            dalroFenListenerProcessImageFileName,
            groupName);
    }

    public void SetDalroFenListenerProcess(string dalroFenListenerProcessImageFileName)
    {
        _meshnetAndDalroFenConfigurator.SetDalroFenListenerProcess(
            dalroFenListenerProcessImageFileName);
    }

    public void AllowDalroFenListener(string passDalroFenListenerRuleName, string groupName)
    {
        _meshnetAndDalroFenConfigurator.AllowDalroFenListener(
            passDalroFenListenerRuleName,
            groupName);
    }

    public void CloseDalroFenListener()
    {
        _meshnetAndDalroFenConfigurator.CloseDalroFenListener();
    }

    /// <summary>
    /// The public overloads install both blocking and permissive rules. Subclasses change this by
    /// overriding them and calling the protected overloads with other flags.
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

    protected void AllowMeshnetRemoteAccess(
        string blockMeshnetRuleName,
        string passRemoteAccessRuleName,
        string groupName,
        IEnumerable<IPAddress> remoteAccessPeers,
        bool installBlockingRules,
        bool installPermissiveRules)
    {
        _meshnetAndDalroFenConfigurator.AllowMeshnetRemoteAccess(
            blockMeshnetRuleName,
            passRemoteAccessRuleName,
            groupName,
            remoteAccessPeers,
            installBlockingRules,
            installPermissiveRules);
    }

    /// <summary>
    /// This stays virtual alongside the Allow overload. A subclass that changes
    /// installBlockingRules for Allow also overrides the matching Close, as
    /// WindowsFirewallPermissionsOnly does.
    /// </summary>
    public virtual void CloseMeshnetRemoteAccess()
    {
        CloseMeshnetRemoteAccess(installBlockingRules: true);
    }

    protected void CloseMeshnetRemoteAccess(bool installBlockingRules)
    {
        _meshnetAndDalroFenConfigurator.CloseMeshnetRemoteAccess(installBlockingRules);
    }

    public virtual void AllowMeshnetDalroFen(
        string blockMeshnetRuleName,
        string passDalroFenPeersRuleName,
        string groupName,
        IEnumerable<IPAddress> dalroFenPeers)
    {
        AllowMeshnetDalroFen(
            blockMeshnetRuleName,
            passDalroFenPeersRuleName,
            groupName,
            dalroFenPeers,
            installBlockingRules: true,
            installPermissiveRules: true);
    }

    protected void AllowMeshnetDalroFen(
        string blockMeshnetRuleName,
        string passDalroFenPeersRuleName,
        string groupName,
        IEnumerable<IPAddress> dalroFenPeers,
        bool installBlockingRules,
        bool installPermissiveRules)
    {
        _meshnetAndDalroFenConfigurator.AllowMeshnetDalroFen(
            blockMeshnetRuleName,
            passDalroFenPeersRuleName,
            groupName,
            dalroFenPeers,
            installBlockingRules,
            installPermissiveRules);
    }

    public virtual void CloseMeshnetDalroFen()
    {
        CloseMeshnetDalroFen(installBlockingRules: true);
    }

    protected void CloseMeshnetDalroFen(bool installBlockingRules)
    {
        _meshnetAndDalroFenConfigurator.CloseMeshnetDalroFen(installBlockingRules);
    }

    public void RemoveAllMeshnetAndDalroFenRules()
    {
        _meshnetAndDalroFenConfigurator.RemoveAllMeshnetAndDalroFenRules();
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Runs on both paths, so the configurators are disposed from the finaliser too. If the port
    /// configurator throws, the meshnet configurator is skipped, but _disposed is still set and the
    /// exception propagates.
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
            _meshnetAndDalroFenConfigurator.Dispose();
        }
        finally
        {
            _disposed = true;
        }
    }
}

/// <summary>
/// The message carries the inner HRESULT as eight uppercase hex digits. For example, -2147024891
/// becomes "WinFW HRESULT 0x80070005". innerException must not be null.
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
