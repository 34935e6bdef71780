/*
 * Builds C#-like readable names for types and methods, used in messages. It writes arrays with
 * rank commas and Nullable<T> as T?, and it strips the backtick arity from generics and formats
 * their arguments recursively. GetFullSignature joins the declaring type's full name, the method
 * name and the readable parameter types.
 */
namespace BrareVan.Communication.Pipes.Common;

using System;
using System.Linq;
using System.Reflection;

internal static class ReflectionExtensions
{
    public const string Unknown = "<unknown>";

    public static string GetReadableNames(this Type[] types, string separator)
    {
        return string.Join(separator, types.SelectAs(t => t.GetReadableName()));
    }

    public static string GetReadableName(this Type? type)
    {
        // Nullable<> must be tested before the general generic case, or int? would print as
        // Nullable<Int32>.
        return type switch
        {
            { IsArray: true } => type.GetArrayName(),
            { IsGenericType: true } when type.GetGenericTypeDefinition() == typeof(Nullable<>) => type.GetNullableName(),
            { IsGenericType: true } => type.GetGenericName(),
            _ => type.Name,
        };
    }

    private static string GetArrayName(this Type type)
    {
        // For int[,] the rank is 2, giving one comma and "Int32[,]"; int[][] recurses on its
        // element type and gives "Int32[][]".
        var rankCommas = type.GetArrayRank().GetRankCommas();
        var elementType = type.GetElementType().GetReadableName();
        return elementType + "[" + rankCommas + "]";
    }

    private static string GetRankCommas(this int rank)
    {
        return rank <= 1 ? "" : new string(',', rank - 1);
    }

    private static string GetNullableName(this Type type)
    {
        return type.GetGenericArguments()[0].GetReadableName() + "?";
    }

    private static string GetGenericName(this Type type)
    {
        string genericArguments = string.Join(", ", type.GetGenericArguments().SelectAs(GetReadableName));
        // Dictionary`2 with String and Int32 is split at the backtick, giving "Dictionary<String,
        // Int32>".
        return type.Name.Split('`')[0] + "<" + genericArguments + ">";
    }

    public static string GetReadableName(this MethodBase method)
    {
        return method is { IsGenericMethod: true } ? method.GetGenericName() : method.Name;
    }

    private static string GetGenericName(this MethodBase method)
    {
        string genericArguments = string.Join(", ", method.GetGenericArguments().SelectAs(GetReadableName));
        return method.Name + "<" + genericArguments + ">";
    }

    internal static string GetFullSignature(this MethodBase method)
    {
        var parameters = method.GetParameters()
            .Select(p => p.ParameterType.GetReadableName());

        // A method with no declaring type produces a name that starts with ".", for example
        // ".Foo(Int32)".
        return (method.DeclaringType?.FullName ?? string.Empty) + "." + method.GetReadableName()
            + "(" + string.Join(", ", parameters) + ")";
    }
}
