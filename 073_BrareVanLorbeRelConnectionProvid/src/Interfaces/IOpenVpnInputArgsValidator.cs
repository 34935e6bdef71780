using System.Collections.Generic;

namespace BrareVan.LorbeRel.Connection.Providers.OpenVpn.Interfaces;

public interface IOpenVpnInputArgsValidator
{
    /// <summary>
    /// Ensures that the config is set and file exists.
    /// </summary>
    /// <param name="configPath">configPath.</param>
    public void ValidateConfig(string configPath);

    /// <summary>
    /// Ensures that the DNS servers are correct.
    /// </summary>
    /// <param name="dnsHosts">List of DNS servers that will be set to OpenVPN process.</param>
    public void ValidateDnsHosts(IList<string> dnsHosts);
}
