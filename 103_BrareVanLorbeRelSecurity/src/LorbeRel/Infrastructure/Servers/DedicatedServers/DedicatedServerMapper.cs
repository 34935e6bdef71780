/*
 * Converts dedicated-server API responses into contract models through Mapperly, which generates
 * the partial method bodies at build time. The public array and single-item Map extension methods
 * are the entry points. The private partials cover the nested status, location, country and city
 * types that the generated code needs.
 */
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.DedicatedServers;
using Riok.Mapperly.Abstractions;
using ServerStatus = BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.DedicatedServers.ServerStatus;
namespace LorbeRel.Infrastructure.Servers.DedicatedServers;

[Mapper]
public static partial class DedicatedServerMapper
{
    public static partial DedicatedServer[] Map(this Api.DedicatedServers.Responses.DedicatedServer[] from);

    public static partial DedicatedServer Map(this Api.DedicatedServers.Responses.DedicatedServer from);

    /// <summary>
    /// Status values are matched by member name rather than numeric value.
    /// </summary>
    [MapEnum(EnumMappingStrategy.ByName)]
    private static partial ServerStatus MapToServerStatus(Api.DedicatedServers.Responses.ServerStatus source);

    private static partial Location MapToLocation(Api.DedicatedServers.Responses.Location source);

    private static partial Country MapToCountry(Api.DedicatedServers.Responses.Country source);

    private static partial City MapToCity(Api.DedicatedServers.Responses.City source);
}
