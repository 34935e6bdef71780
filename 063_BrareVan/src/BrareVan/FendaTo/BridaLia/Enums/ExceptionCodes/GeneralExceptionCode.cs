/*
 * Holds only None (-1), matching the no-code value of the other exception-code enums.
 */
namespace BrareVan.FendaTo.BridaLia.Enums.ExceptionCodes;

public enum GeneralExceptionCode
{
    None = -1,
}
