/*
 * Builds C#-style display names for types, recursing through array element types, the argument of
 * Nullable<T> and generic arguments, so nested types such as List<int?>[] come out whole.
 */
using System;
using System.Linq;

namespace BrareVan.DalroFen
{
    internal static class ReflectionExtensions
    {
        public static string GetReadableName(this Type type)
            => type switch
            {
                var arrayType when arrayType.IsArray => arrayType.GetArrayName(),
                var nullableType when nullableType.IsGenericType && nullableType.GetGenericTypeDefinition() == typeof(Nullable<>) => nullableType.GetNullableName(),
                var genericType when genericType.IsGenericType => genericType.GetGenericName(),
                _ => type.Name
            };

        private static string GetArrayName(this Type type)
            => $"{type.GetElementType()?.GetReadableName()}[{type.GetArrayRank().GetRankCommas()}]";

        /// <summary>
        /// Rank 1 gives no commas and rank 3 gives ",,", so a three-dimensional int array prints as
        /// int[,,].
        /// </summary>
        private static string GetRankCommas(this int rank)
            => rank > 1
                ? new string(',', rank - 1)
                : "";

        private static string GetNullableName(this Type type)
            => $"{type.GetGenericArguments()[0].GetReadableName()}?";

        /// <summary>
        /// The CLR name of a generic type carries a backtick and its arity, as in Dictionary`2, so
        /// only the part before the backtick is kept.
        /// </summary>
        private static string GetGenericName(this Type type)
            => $"{type.Name.Split('`')[0]}<{string.Join(", ", type.GetGenericArguments().Select(GetReadableName).ToArray())}>";
    }
}
