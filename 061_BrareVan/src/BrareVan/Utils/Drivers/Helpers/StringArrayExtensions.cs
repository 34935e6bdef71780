/*
 * Joins strings into a double-null-terminated list; for example, [a, b] gives a\0b\0\0.
 */
namespace BrareVan.Utils.Drivers.Helpers;

internal static class StringArrayExtensions
{
    public static string ToNullTerminatedStringArray(this string[] str)
    {
        return (str != null ? string.Join('\0', str) : string.Empty) + "\0\0";
    }
}
