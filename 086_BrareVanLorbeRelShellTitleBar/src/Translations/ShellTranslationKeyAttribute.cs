/*
 * An attribute that accepts shell translation enum keys and passes them through BuildStringKeys to
 * its TranslationAttribute base.
 */
using System;
using Caliburn.Micro;
using BrareVan.UI.Localization.Contracts;

namespace BrareVan.LorbeRel.Shell.TitleBar.Translations;

[AttributeUsage(AttributeTargets.All)]
internal sealed class ShellTranslationKeyAttribute : TranslationAttribute
{
    public ShellTranslationKeyAttribute(params ShellTranslationKeys[] translationKeys)
        : base(BuildStringKeys(translationKeys))
    {
    }
}
