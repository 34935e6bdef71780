/*
 * Physical or virtual server; in CastServerType, None becomes null.
 */
namespace BrareVan.FendaTo.BridaLia.Enums;

public enum ServerType
{
    None = 0,
    Physical = 1,
    Virtual = 2
}
