/*
 * Holds one server's location, address, grouping and connection settings as plain mutable
 * properties, which the single constructor fills in one pass.
 */
using BrareVan.FendaTo.BridaLia.Enums;
namespace BrareVan.FendaTo.BridaLia;
public class ServerInfo
{
    /// <summary>
    /// The string properties start empty rather than null, but the constructor overwrites them
    /// unchecked, so a null argument is still stored.
    /// </summary>
    public string City { get; set; } = string.Empty;
    public string Country { get; set; } = string.Empty;
    public string Domain { get; set; } = string.Empty;
    public ServerGroup Group { get; set; }
    public string Ip { get; set; } = string.Empty;
    public Protocol Protocol { get; set; }
    public ServerListSource ServerListSource { get; set; }
    public ServerSelectionRule ServerSelectionRule { get; set; }
    public Technology Technology { get; set; }
    public ConnectionTrigger ConnectionTrigger { get; set; }
    public ServerType ServerType { get; set; }
    /// <summary>
    /// Each property is copied from its matching argument, with no validation or defaults.
    /// </summary>
    public ServerInfo(string city, string country, string domain, ServerGroup group, string ip, Protocol protocol, ServerListSource serverListSource, ServerSelectionRule serverSelectionRule, Technology technology, ConnectionTrigger connectionTrigger, ServerType serverType)
    {
        City = city;
        Country = country;
        Domain = domain;
        Group = group;
        Ip = ip;
        Protocol = protocol;
        ServerListSource = serverListSource;
        ServerSelectionRule = serverSelectionRule;
        Technology = technology;
        ConnectionTrigger = connectionTrigger;
        ServerType = serverType;
    }
}
