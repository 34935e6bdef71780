/*
 * Value-equal record of a country, an id and coordinates.
 */
namespace BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.DedicatedServers;

public sealed record Location(
    Country Country,
    int Id,
    double Latitude,
    double Longitude);
