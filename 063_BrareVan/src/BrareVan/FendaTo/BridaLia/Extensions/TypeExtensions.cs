/*
 * Gives a type's full name, and falls back to its short name when FullName is null, as it is for
 * generic type parameters.
 */
namespace BrareVan.FendaTo.BridaLia.Extensions;

internal static class TypeExtensions
{
    public static string TryGetName(this Type type)
    {
        return type.FullName ?? type.Name;
    }
}
