namespace BrareVan.LorbeRel.Connection.Services.Configs.OpenVPN.Templates;

/// <summary>
/// Interface which should be implemented by all openVPN config templates
/// Every template returns options which are formatted as ovpn syntax text and will
/// be used to create OpenVPN client configs
/// </summary>
internal interface IOpenVpnConfigTemplate
{
    /// <summary>
    /// Read and return formatted options
    /// </summary>
    /// <returns>options</returns>
    Task<string> Read();
}
