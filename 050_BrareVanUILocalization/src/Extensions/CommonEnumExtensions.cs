/*
 * Reflection helpers that map enum values to their description attributes and back, falling back
 * to member names when no matching attribute is present.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace BrareVan.UI.Localization.Extensions;

public static class CommonEnumExtensions
{
    public static T GetEnumValueByValueName<T>(this string valueName)
        where T : struct, Enum
    {
        // The parse result is ignored: an unknown name leaves value at default(T), the zero value,
        // and matching is case-sensitive.
        Enum.TryParse(valueName, out T value);
        return value;
    }
    
    public static T? GetTypedAttributeFromEnumMember<T>(this Enum enumValue) where T : Attribute
    {
        string fieldName = enumValue.ToString();
        MemberInfo[] memberInfo = enumValue.GetType().GetMember(fieldName);

        // A value with no single named member, such as an undefined number or a combination of
        // flags, finds no member here, so null is returned.
        if (memberInfo.Length == 0)
        {
            return null;
        }

        // Only attributes of exactly type T count; an attribute of a derived type is ignored.
        return memberInfo[0].GetCustomAttributes<T>(false).FirstOrDefault(a => a.GetType() == typeof(T));
    }

    public static string GetDescription(this Enum enumValue)
    {
        return GetDescriptionFromAttribute<DescriptionAttribute>(enumValue);
    }

    public static string GetDescriptionFromAttribute<T>(this Enum enumValue)
        where T : DescriptionAttribute
    {
        var descriptionAttribute = GetTypedAttributeFromEnumMember<T>(enumValue);

        if (descriptionAttribute is not null)
        {
            return descriptionAttribute.Description;
        }

        return enumValue.ToString();
    }

    public static T GetEnumValueByDescription<T, TAttribute>(this string description)
        where T : struct, Enum
        where TAttribute : DescriptionAttribute
    {
        // Members with a matching attribute match only on its description, and members without one
        // match on their name; both comparisons ignore case, and with no match default is
        // returned.
        foreach (var fieldInfo in typeof(T).GetFields())
        {
            var attribute = fieldInfo.GetCustomAttributes<TAttribute>(false).FirstOrDefault(a => a.GetType() == typeof(TAttribute));

            if (attribute is not null)
            {
                if (attribute.Description.Equals(description, StringComparison.OrdinalIgnoreCase))
                {
                    return (T)fieldInfo.GetValue(null)!;
                }
            }
            else if (fieldInfo.Name.Equals(description, StringComparison.OrdinalIgnoreCase))
            {
                return (T)fieldInfo.GetValue(null)!;
            }
        }
        return default;
    }
}
