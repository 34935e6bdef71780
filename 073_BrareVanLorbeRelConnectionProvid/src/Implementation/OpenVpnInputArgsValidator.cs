/*
 * Checks OpenVPN launch inputs and throws OpenVpnConfigurationException at the first problem
 * found. The config path must contain no invalid path characters, must name an existing file and
 * must pass the injected security validator, whose message becomes the exception text. Every DNS
 * host must parse as an IP address.
 */
using BrareVan.LorbeRel.Connection.Providers.OpenVpn.Exceptions;
using BrareVan.LorbeRel.Connection.Providers.OpenVpn.Interfaces;
using System.Collections.Generic;
using System.IO;
using System.Net;

namespace BrareVan.LorbeRel.Connection.Providers.OpenVpn.Implementation;

internal class OpenVpnInputArgsValidator : IOpenVpnInputArgsValidator
{
    private readonly IOpenVpnConfigSecurityValidator _openVpnConfigSecurityValidator;

    public OpenVpnInputArgsValidator(IOpenVpnConfigSecurityValidator openVpnConfigSecurityValidator)
    {
        _openVpnConfigSecurityValidator = openVpnConfigSecurityValidator;
    }

    public void ValidateConfig(string configPath)
    {
        ValidatePath(configPath);
        if (!File.Exists(configPath))
        {
            throw new OpenVpnConfigurationException($"Configuration file \"{configPath}\" does not exists.");
        }
        if (!_openVpnConfigSecurityValidator.IsValid(configPath, out var message))
        {
            throw new OpenVpnConfigurationException(message);
        }
    }

    public void ValidateDnsHosts(IList<string> dnsHosts)
    {
        // An empty list passes; the first host that fails to parse stops the check and is named in
        // the exception.
        foreach (var dnsHost in dnsHosts)
        {
            if (!IPAddress.TryParse(dnsHost, out _))
            {
                throw new OpenVpnConfigurationException($"DNS host {dnsHost} verification failed.");
            }
        }
    }

    private static void ValidatePath(string path)
    {
        foreach (var c in Path.GetInvalidPathChars())
        {
            if (path.Contains($"{c}"))
            {
                throw new OpenVpnConfigurationException($"Invalid character \"{c}\" in path: ");
            }
        }
    }
}
