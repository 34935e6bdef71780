namespace BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.DedicatedServers;

public sealed record DedicatedServer(
    string Uuid,
    ServerStatus Status,
    Location Location);

public sealed record Country(
    int Id,
    string Name,
    string Code,
    City City);

public sealed record City(
    int Id,
    string Name);
