/*
 * Numeric codes for Telio connection failures, with explicit values and None as -1.
 */
namespace BrareVan.FendaTo.BridaLia.Enums.ExceptionCodes;

public enum TelioExceptionCode
{
    None = -1,
    /// <summary>
    /// Code1 to Code9 map to 1000031 through 1000039 in order.
    /// </summary>
    Code1 = 1000031,
    Code2 = 1000032,
    Code3 = 1000033,
    Code4 = 1000034,
    Code5 = 1000035,
    Code6 = 1000036,
    Code7 = 1000037,
    Code8 = 1000038,
    Code9 = 1000039,
    Timeout = 1000040,
    FailedDueToSleep = 1000041,
    ServerUnknown = 1000074,
    ConnectionLimitReached = 1000075,
    ServerMaintenance = 1000076,
    Unauthenticated = 1000077,
    Superseded = 1000078,
    LibraryUnknown = 1000131
}
