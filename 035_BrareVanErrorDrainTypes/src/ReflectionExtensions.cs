/*
 * Builds readable method signatures for stack frames: the declaring type's full name, the method
 * name, generic arguments and parameter types, with each type rendered in a short C#-like form by
 * recursing through arrays, nullables and generic arguments.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Text;

namespace BrareVan.ErrorDrain.Types;

public static class ReflectionExtensions
{
    public const string Unknown = "<unknown>";

    public static string GetFullSignature(this MethodBase method)
    {
        var buf = new StringBuilder();
        AppendFullSignature(buf, method);
        return buf.ToString();
    }

    public static StringBuilder AppendReadableNames(this StringBuilder sb, Type[] types)
    {
        for (var i = 0; i < types.Length; i++)
        {
            sb.AppendReadableName(types[i]);
            if (i != types.Length - 1)
                sb.Append(", ");
        }
        return sb;
    }

    public static StringBuilder AppendReadableName(this StringBuilder sb, Type type)
    {
        if (type.IsArray)
        {
            sb.AppendReadableName(type.GetElementType()!);
            sb.Append('[');
            // Rank 2 gives Int32[,]; jagged arrays recurse through the element type, so Int32[][]
            // comes out as written.
            var rank = type.GetArrayRank();
            if (rank > 1)
                sb.Append(new string(',', rank - 1));
            sb.Append(']');
        }
        else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>))
        {
            sb.AppendReadableName(type.GetGenericArguments()[0]);
            sb.Append('?');
        }
        else if (type.IsGenericType)
        {
            // A generic type's Name carries an arity suffix, e.g. List`1; splitting on the
            // backtick leaves List before the arguments are appended.
            sb.Append(type.Name.Split('`')[0]);
            sb.Append('<');
            sb.AppendReadableNames(type.GetGenericArguments());
            sb.Append('>');
        }
        else
        {
            sb.Append(type.Name);
        }
        return sb;
    }

    internal static StringBuilder AppendFullSignature(this StringBuilder sb, MethodBase method)
    {
        // A null DeclaringType appends nothing, so the signature then starts with the dot.
        sb.Append(method.DeclaringType?.FullName);
        sb.Append('.');
        sb.Append(method.Name);
        if (method.IsGenericMethod)
        {
            sb.Append('<');
            sb.AppendReadableNames(method.GetGenericArguments());
            sb.Append('>');
        }
        sb.Append('(');
        // Parameter types use short names, e.g. Ns.Cls.Run<Int32>(String, List<Int32>).
        sb.AppendReadableNames(method.GetParameters().Select(p => p.ParameterType).ToArray());
        sb.Append(')');
        return sb;
    }
}
