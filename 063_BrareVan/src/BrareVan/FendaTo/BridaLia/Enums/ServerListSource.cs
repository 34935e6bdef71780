/*
 * Where the server list came from; CastServerListSource sends None as null and maps
 * CachedServerList to the library's locally cached value.
 */
namespace BrareVan.FendaTo.BridaLia.Enums;

public enum ServerListSource
{
    None = 1,
    RecommendedByApi = 2,
    CachedServerList = 3
}
