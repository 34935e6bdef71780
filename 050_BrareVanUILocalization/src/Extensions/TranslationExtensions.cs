/*
 * Translates keys and enum values through the singleton TranslationManager, using an enum member's
 * TranslationAttribute keys when the member has them.
 */
using System;
using System.Linq;
using System.Reflection;
using BrareVan.UI.Localization.Contracts;

namespace BrareVan.UI.Localization.Extensions;

public static class TranslationExtensions
{
    public static string GetValue(this string translationKey)
        => TranslationManagerProvider.GetSingletonManager().Translate(translationKey);
    
    /// <summary>
    /// Without the attribute, the enum name itself is looked up as a key; with it, the key at index
    /// is used.
    /// </summary>
    public static string GetEnumValue(this Enum translationKey, int index = 0)
        => translationKey.ToTranslationAttribute() is null ? translationKey.ToString().GetValue() : Translate(translationKey, index);

    /// <summary>
    /// Unlike GetEnumValue, an enum without the attribute returns its plain name untranslated; an
    /// index past the end of the key array throws.
    /// </summary>
    public static string Translate(this Enum enumValue, int index = 0)
    {
        var memberInfo = enumValue.ToTranslationAttribute();

        if (memberInfo is not null)
        {
            return memberInfo.TranslationKeys[index].GetValue();
        }

        return enumValue.ToString();
    }

    public static TranslationAttribute? ToTranslationAttribute(this Enum enumValue)
    {
        string fieldName = enumValue.ToString();
        MemberInfo[] memberInfo = enumValue.GetType().GetMember(fieldName);

        if (memberInfo.Length == 0)
        {
            return null;
        }

        return memberInfo[0].GetCustomAttributes(typeof(TranslationAttribute), false).FirstOrDefault() as TranslationAttribute;
    }

    /// <summary>
    /// The translation serves as the format string: a translation "{0} items" with argument 3 gives
    /// "3 items".
    /// </summary>
    public static string GetEnumFormattedValue(this Enum key, params object[] stringFormatArg)
        => string.Format(key.GetEnumValue(), stringFormatArg);
}
