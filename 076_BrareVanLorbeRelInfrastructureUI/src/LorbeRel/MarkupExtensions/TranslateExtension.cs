/*
 * Adapts the localization markup extension so XAML can name a TranslationKeys member, optionally
 * with a format string, or pass a binding instead.
 */
using System.Windows.Data;
using BrareVan.UI.Localization;
using LorbeRel.Resources;

namespace LorbeRel.MarkupExtensions
{
    internal class TranslateExtension : ResourceTranslateExtension
    {
        public TranslateExtension(TranslationKeys key, string stringFormat)
        {
            // The enum member's name becomes the resource key string.
            Key = key.ToString();
            StringFormat = stringFormat;
        }

        public TranslateExtension()
        {
            Key = null;
        }

        public TranslateExtension(TranslationKeys key)
        {
            Key = key.ToString();
        }

        public TranslateExtension(Binding binding)
            : base(binding)
        {
        }
    }
}
