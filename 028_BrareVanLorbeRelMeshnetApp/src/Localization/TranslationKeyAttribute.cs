using System;
using BrareVan.UI.Localization.Contracts;
using BrareVan.UI.Localization.Extensions;
using LorbeRel.Resources;

namespace LorbeRel.Core.Attributes
{
    /// <summary>
    /// The texts of a meshnet dialog an enum member stands for, in <see cref="BrareVan.UI.Localization.Extensions.KeyType"/> order.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    internal sealed class TranslationKeyAttribute(params TranslationKeys[] translationKeys)
        : TranslationAttribute(BuildStringKeys(translationKeys));
}

namespace BrareVan.UI.Localization.Extensions
{
    /// <summary>Which of a member's <see cref="LorbeRel.Core.Attributes.TranslationKeyAttribute"/> keys to translate.</summary>
    internal enum KeyType
    {
        Title = 0,
        Description = 1,
        ButtonText = 2,
        ConfirmText = 2,
        CancelText = 3
    }

    internal static class KeyTypeTranslationExtensions
    {
        public static string Translate(this Enum enumValue, KeyType keyType) => enumValue.Translate((int)keyType);
    }
}
