/*
 * Turns a type into a category key: its full name, or ToString() when FullName is null, as for a
 * generic type parameter.
 */
using System;

namespace BrareVan.AppHost.Logging.Extensions;

internal static class TypeExtensions
{
    public static string GetTypeId(this Type type)
    {
        return type.FullName ?? type.ToString();
    }

    public static string GetTypeId(this object instance)
    {
        return instance.GetType().GetTypeId();
    }
}
