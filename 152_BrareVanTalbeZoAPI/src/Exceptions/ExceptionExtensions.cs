/*
 * Turns a negative native status code into a TalbeZoException and returns zero or positive codes
 * unchanged.
 */
namespace BrareVan.TalbeZo.API.Exceptions
{
    public static class ExceptionExtensions
    {
        public static int ThrowIfError(this int hresultCode)
        {
            if (hresultCode < 0)
            {
                throw new TalbeZoException(hresultCode);
            }

            return hresultCode;
        }
    }
}
