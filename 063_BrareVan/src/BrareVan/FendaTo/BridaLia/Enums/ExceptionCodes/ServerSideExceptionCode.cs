/*
 * A single server-side disconnect code, with None as -1.
 */
namespace BrareVan.FendaTo.BridaLia.Enums.ExceptionCodes;

public enum ServerSideExceptionCode
{
    None = -1,
    ServerSideDisconnect = 2000021
}
