using LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces;

namespace LorbeRel.Application.ViewModels.Servers.ServerList.Models;

public class City : IVpnTarget
{
    public int CityId { get; init; }

    public int CountryId { get; init; }
}
