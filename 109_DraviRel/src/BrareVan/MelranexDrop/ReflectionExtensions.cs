/*
 * Builds C#-style readable type names: arrays, nullables and generics recurse into their element
 * or argument types, so nested forms compose, and any other type falls back to Type.Name.
 */
using System;
using System.Linq;

namespace BrareVan.MelranexDrop
{
    /// <summary>
    /// Reflection name extension for types.
    /// </summary>
    internal static class ReflectionExtensions
    {
        /// <summary>
        /// Gets nice reflected name for type.
        /// </summary>
        /// <param name="type">Type to get name from.</param>
        /// <returns>Nice type string name.</returns>
        public static string GetReadableName(this Type type) => type switch
        {
            { IsArray: true } => GetArrayName(type),
            { IsGenericType: true } when type.GetGenericTypeDefinition() == typeof(Nullable<>) => GetNullableName(type),
            { IsGenericType: true } => GetGenericName(type),
            _ => type.Name,
        };

        /// <summary>
        /// The rank comes from GetArrayRank, so a 2-D int array gives Int32[,]; a jagged int[][]
        /// recurses through its element type to Int32[][].
        /// </summary>
        private static string GetArrayName(this Type type) => GetReadableName(type.GetElementType()!) + "[" + type.GetArrayRank().GetRankCommas() + "]";

        /// <summary>
        /// Rank 1 adds no commas; rank 3 adds two, giving [,,].
        /// </summary>
        private static string GetRankCommas(this int rank) => rank switch
        {
            <= 1 => string.Empty,
            _ => new string(',', rank - 1),
        };

        /// <summary>
        /// Nullable&lt;int&gt; becomes Int32?.
        /// </summary>
        private static string GetNullableName(this Type type) => GetReadableName(type.GetGenericArguments()[0]) + "?";

        /// <summary>
        /// Strips the backtick arity suffix, so Dictionary`2 becomes Dictionary&lt;String,
        /// Int32&gt;.
        /// </summary>
        private static string GetGenericName(this Type type) => type.Name.Split('`')[0] + "<" + string.Join(", ", type.GetGenericArguments().Select(GetReadableName).ToArray()) + ">";
    }
}
