/*
 * Event outcomes; CastEventStatus maps each member and throws for any other value.
 */
namespace BrareVan.FendaTo.BridaLia.Enums;

public enum EventStatus
{
    Attempt,
    FailDueToRunTimeException,
    FailDueToUserInterrupt,
    Intent,
    Success
}
