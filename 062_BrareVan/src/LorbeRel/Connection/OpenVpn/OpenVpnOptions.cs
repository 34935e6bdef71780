using System.IO;

using LorbeRel.Shared;

namespace BrareVan.LorbeRel.Connection.OpenVpn;

/// <summary>
/// Represents options for the OpenVPN connection provider
/// </summary>
public class OpenVpnOptions
{
    /// <summary>
    /// Initializes a new instance of the <see cref="OpenVpnOptions"/> class.
    /// </summary>
    /// <param name="executablePath">Path to the OpenVPN executable.</param>
    /// <param name="managementHost">The target host to tcp connect to.</param>
    /// <param name="openVpnServiceName">Name of the OpenVPN service (Windows) or the service file (Linux).</param>
    /// <param name="passwordProtectedManagement">Indicates if the connection protocol is OpenVpn (Dedicated IP) and the management interface is protected with a password.</param>
    public OpenVpnOptions(string executablePath, string managementHost, string openVpnServiceName, bool passwordProtectedManagement = false)
    {
        Guard.NotEmpty(executablePath);
        Guard.NotEmpty(managementHost);
        Guard.NotEmpty(openVpnServiceName);

        ExecutablePath = executablePath;
        ManagementHost = managementHost;
        OpenVpnServiceName = openVpnServiceName;
        ProcessName = Path.GetFileNameWithoutExtension(ExecutablePath);
        UsePasswordProtectedManagement = passwordProtectedManagement;
    }

    /// <summary>
    /// Gets the OpenVPN process name to attach to.
    /// </summary>
    public string ProcessName { get; }

    /// <summary>
    /// Gets path to the OpenVPN executable.
    /// </summary>
    public string ExecutablePath { get; }

    /// <summary>
    /// Gets the target host to TCP connect to.
    /// </summary>
    public string ManagementHost { get; }

    /// <summary>
    /// Gets or sets the plug-in path to use for OpenVPN connections.
    /// </summary>
    public string? PluginPath { get; set; }

    /// <summary>
    /// Gets the name of the OpenVPN service (Windows) or the service file (Linux).
    /// </summary>
    public string OpenVpnServiceName { get; }

    /// <summary>
    /// Gets a value indicating whether the OpenVpn (Dedicated IP) connection is password protected.
    /// </summary>
    public bool UsePasswordProtectedManagement { get; }
}
