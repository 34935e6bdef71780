/*
 * Maps a string back to an enum member by matching the Value of each member's EnumMemberAttribute
 * instead of the member name.
 */
using System;
using System.Reflection;
using System.Runtime.Serialization;

namespace BrareVan.LorbeRel.Notifications.Contracts.Extensions;

internal static class EnumExtensions
{
    public static T? GetEnumValueFromEnumMember<T>(this string? stringValue)
        where T : Enum
    {
        var type = typeof(T);
        var memberInfos = Enum.GetNames(type);
        foreach (var name in memberInfos)
        {
            // Members without the attribute are skipped. GetCustomAttributes returns an array
            // typed as EnumMemberAttribute[] here, which lets the pattern match succeed.
            if (type
                    .GetField(name)
                    ?.GetCustomAttributes(typeof(EnumMemberAttribute), true) is not EnumMemberAttribute[] { Length: > 0 } attributes)
            {
                continue;
            }

            // The comparison is ordinal and case-sensitive. The first member in Enum.GetNames
            // order that matches wins.
            if (attributes[0].Value == stringValue)
            {
                return (T?)Enum.Parse(type, name);
            }
        }

        // With no match, the result is default(T), which for an enum is the member whose number is
        // 0.
        return default;
    }
}
