using LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces;

namespace LorbeRel.Application.ViewModels.Servers.ServerList.Models;

public class Country : IVpnTarget
{
    public int CountryId { get; init; }
}
