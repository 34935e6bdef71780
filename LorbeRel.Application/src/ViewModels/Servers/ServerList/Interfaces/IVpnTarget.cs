namespace LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces;

/// <summary>
/// A location the user can pick to connect to, such as a country or a city.
/// </summary>
public interface IVpnTarget
{
    int CountryId { get; }
}
