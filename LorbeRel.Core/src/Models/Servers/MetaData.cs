using LorbeRel.Core.Models.Geo;
using LorbeRel.Core.Models.Vpn;

namespace LorbeRel.Core.Models.Servers;

public class MetaData
{
    public MetaData()
    {
    }

    public MetaData(
        string countryName,
        int countryId,
        string countryCode,
        ServerGroup[] categories,
        int load,
        Coordinates coordinates,
        string cityName,
        int cityId,
        string hostName,
        VpnProtocol[] protocols,
        bool isVirtualServer,
        string? regionName,
        string? stateName,
        string? cityCode,
        string? entryCountryCode)
    {
        CountryName = countryName;
        CountryId = countryId;
        CountryCode = countryCode;
        Categories = categories;
        Load = load;
        Coordinates = coordinates;
        CityName = cityName;
        CityId = cityId;
        HostName = hostName;
        Protocols = protocols;
        IsVirtualServer = isVirtualServer;
        RegionName = regionName;
        StateName = stateName;
        CityCode = cityCode;
        EntryCountryCode = entryCountryCode;
    }

    public string CountryName { get; set; } = string.Empty;

    public int CountryId { get; set; }

    public string CountryCode { get; set; } = string.Empty;

    public ServerGroup[] Categories { get; set; } = [];

    public int Load { get; set; }

    public Coordinates Coordinates { get; set; } = new(0, 0);

    public string CityName { get; set; } = string.Empty;

    public int CityId { get; set; }

    public string HostName { get; set; } = string.Empty;

    public VpnProtocol[] Protocols { get; set; } = [];

    public bool IsVirtualServer { get; set; }

    public string? RegionName { get; set; }

    public string? StateName { get; set; }

    public string? CityCode { get; set; }

    public string? EntryCountryCode { get; set; }

    public bool IsOfProtocol(VpnProtocol protocol) => Protocols.Contains(protocol);
}
