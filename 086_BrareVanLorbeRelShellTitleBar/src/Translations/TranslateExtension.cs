/*
 * A markup extension that stores a shell translation key as its enum name, optionally with a
 * string format, or hands a binding to its base. The parameterless form leaves Key null.
 */
using System.Windows.Data;
using BrareVan.UI.Localization;

namespace BrareVan.LorbeRel.Shell.TitleBar.Translations;

internal class TranslateExtension : ResourceTranslateExtension
{
    public TranslateExtension(ShellTranslationKeys key, string stringFormat)
    {
        Key = key.ToString();
        StringFormat = stringFormat;
    }

    public TranslateExtension()
    {
        Key = null;
    }

    public TranslateExtension(ShellTranslationKeys key)
    {
        Key = key.ToString();
    }

    public TranslateExtension(Binding binding)
        : base(binding)
    {
    }
}
