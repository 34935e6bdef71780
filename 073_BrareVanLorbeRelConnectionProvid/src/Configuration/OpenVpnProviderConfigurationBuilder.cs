/*
 * Turns the options gathered on the base builder, plus an optional custom config path, into an
 * OpenVpnProviderConfiguration. Build validates first, then fills in paths derived from the
 * running machine. The executable lies under the entry assembly directory in a folder chosen by OS
 * architecture. The config file lies under the common application data folder unless
 * CustomConfigPath is set. The management host is always loopback, and each Build call generates a
 * new random management password.
 */
using BrareVan.Liberation.Configuration;
using BrareVan.LorbeRel.Connection.Contracts.Providers;
using BrareVan.LorbeRel.Connection.Providers.OpenVpn.Exceptions;
using BrareVan.LorbeRel.Connection.Providers.OpenVpn.Models;
using System;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;

namespace BrareVan.LorbeRel.Connection.Providers.OpenVpn.Configuration;

internal class OpenVpnProviderConfigurationBuilder : BaseConnectionProviderConfigurationBuilder<OpenVpnState>
{
    private const string ResourcesDirectoryName = "Resources";
    private const string BinariesDirectoryName = "Binaries";
    private const string ProductDirectoryName = "LorbeRel";
    private const string ConfigDirectoryName = "configs";
    private const string ConfigFileName = "openvpn-config";
    private const string ExecutableName = "openvpn-lorberel.exe";

    // GUID is equal to a openvpn service name and unchangeable
    private const string OpenVpnServiceName = "{6EE26587-4755-434D-8F11-1D94611B481F}";

    /// <summary>
    /// X64 maps to 64bit and Arm64 to arm64; any other architecture falls back to 32bit.
    /// </summary>
    private static string ArchitectureDirectoryName => RuntimeInformation.OSArchitecture switch
    {
        Architecture.X64 => "64bit",
        Architecture.Arm64 => "arm64",
        _ => "32bit",
    };

    /// <summary>
    /// On a 64-bit OS this gives &lt;entry assembly
    /// dir&gt;/Resources/Binaries/64bit/openvpn-lorberel.exe, so ProcessName becomes
    /// openvpn-lorberel.
    /// </summary>
    private static string ExecutableFilePath =>
        Path.Combine(SandboxAssembliesCache.EntryAssemblyDirectory(), ResourcesDirectoryName, BinariesDirectoryName, ArchitectureDirectoryName, ExecutableName);

    /// <summary>
    /// Default config location, used when no custom path is given; this builder never checks that
    /// it exists.
    /// </summary>
    private static string ConfigFilePath => Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
        ProductDirectoryName, ConfigDirectoryName, ConfigFileName);

    public string? CustomConfigPath { get; set; }

    public override IConnectionProviderConfiguration Build()
    {
        ValidateOptions();

        return new OpenVpnProviderConfiguration
        {
            Id = Id,
            Name = Name,
            RegisteredStateHandlers = StateConfigurator.Build(),
            ProcessName = Path.GetFileNameWithoutExtension(ExecutableFilePath),
            ExecutablePath = ExecutableFilePath,
            ManagementHost = IPAddress.Loopback,
            PluginPath = string.Empty,
            OpenVpnServiceName = OpenVpnServiceName,
            ManagementPassword = Guid.NewGuid().ToString("N"),
            VpnConfig = string.IsNullOrEmpty(CustomConfigPath) ? ConfigFilePath : CustomConfigPath,
            DnsHosts = DnsHosts
        };
    }

    private void ValidateOptions()
    {
        // Only a non-empty custom path is checked. Null or empty means the default ConfigFilePath
        // is used instead.
        if (!string.IsNullOrEmpty(CustomConfigPath) && !File.Exists(CustomConfigPath))
        {
            throw new OpenVpnConfigurationException("Invalid custom configuration file path specified.");
        }
    }
}
