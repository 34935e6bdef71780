namespace LorbeRel.Core.Models.IP;

public class IpInfo
{
    public string? CountryCode { get; set; }
}
