namespace BrareVan.LorbeRel.Connection.Services.Configs.OpenVPN;

/// <summary>
/// Interface which should be implemented by all openVPN protocol configs
/// </summary>
internal interface IOpenVpnConfig
{
    /// <summary>
    /// Read options formatted as ovpn syntax text
    /// </summary>
    /// <returns>formatted options</returns>
    Task<string> Read();
}
