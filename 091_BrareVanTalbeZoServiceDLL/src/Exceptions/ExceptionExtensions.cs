/*
 * Converts a negative integer result into a TalbeZoServiceException and returns zero or positive
 * values unchanged.
 */
namespace BrareVan.TalbeZo.Service.DLL.Exceptions;

public static class ExceptionExtensions
{
    public static int ThrowIfError(this int hresultCode)
    {
        return hresultCode switch
        {
            < 0 => throw new TalbeZoServiceException(hresultCode),
            _ => hresultCode
        };
    }
}
