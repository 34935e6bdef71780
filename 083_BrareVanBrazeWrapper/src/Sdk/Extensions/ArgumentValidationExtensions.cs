/*
 * Guards identifier arguments by throwing a BrazeArgumentException that names the parameter when
 * the string is null, empty, or only whitespace.
 */
using BrareVan.BrazeWrapper.Sdk.Exceptions;

namespace BrareVan.BrazeWrapper.Sdk.Extensions
{
    internal static class ArgumentValidationExtensions
    {
        public static void ThrowIfMissingId(this string value, string paramName)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                throw new BrazeArgumentException($"Argument '{paramName}' must not be null, empty, or whitespace.");
            }
        }
    }
}
