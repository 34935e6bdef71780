/*
 * List entry that shows a translated enum value and translates it again each time the provider
 * reports a language change, until it is disposed.
 */
using System;
using BrareVan.UI.Localization.Extensions;
using BrareVan.UI.Localization.Interfaces;

namespace BrareVan.UI.Localization.Controls;

public class LocalizableEnumListEntry : ListEntryBase, IDisposable
{
    private readonly ITranslationProvider _translationProvider;
    private readonly Enum _value;

    public LocalizableEnumListEntry(ITranslationProvider translationProvider, Enum value)
    {
        _translationProvider = translationProvider;
        _value = value;

        // Fills Text before subscribing, so the entry has a label before any language change
        // happens.
        UpdateTranslatedText(this, EventArgs.Empty);
        _translationProvider.ExecuteOnLanguageChanged(UpdateTranslatedText);
    }

    /// <summary>
    /// Uses Translate, so an enum member without TranslationAttribute shows its raw name instead of
    /// a looked-up key.
    /// </summary>
    public void UpdateTranslatedText(object sender, EventArgs e)
        => Text = _value.Translate();

    public void Dispose()
    {
        _translationProvider.StopExecutingOnLanguageChanged(UpdateTranslatedText);
    }
}
