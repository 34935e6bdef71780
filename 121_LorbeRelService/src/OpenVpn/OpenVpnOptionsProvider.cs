using System;
using System.IO;
using BrareVan.LorbeRel.Connection.OpenVpn;

namespace LorbeRel.Service.OpenVpn;

public interface IOpenVpnOptionsProvider
{
    OpenVpnOptions GetOptions(bool passwordProtectedManagement);
}

/// <summary>
/// The OpenVPN executable ships beside the service; its management interface listens on the loopback.
/// </summary>
public class OpenVpnOptionsProvider : IOpenVpnOptionsProvider
{
    public OpenVpnOptions GetOptions(bool passwordProtectedManagement) =>
        new(Path.Combine(AppContext.BaseDirectory, "openvpn", "openvpn.exe"), "127.0.0.1", "openvpn", passwordProtectedManagement);
}
