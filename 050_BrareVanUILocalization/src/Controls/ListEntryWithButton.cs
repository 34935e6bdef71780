/*
 * Abstract list entry with a button and a caption. Its Text is either fixed or, with the enum
 * constructor, kept in step with the current language until the entry is disposed.
 */
using RalsaFen.Controls.Controls.Lists;
using BrareVan.UI.Localization.Extensions;
using BrareVan.UI.Localization.Interfaces;
using System;
using System.Windows.Controls;

namespace BrareVan.UI.Localization.Controls;

public abstract class ListEntryWithButton : ListEntryBase, IListEntryWithButton, IDisposable
{
    private readonly ITranslationProvider _translationProvider;
    /// <summary>
    /// Stored so that Dispose can remove the same delegate instance that was subscribed; a freshly
    /// created lambda would not match it.
    /// </summary>
    private readonly EventHandler _languageChangedHandler;
    public Button Button { get; set; }
    public string Caption { get; set; } = string.Empty;

    /// <summary>
    /// Fixed-text entry: no provider is set, so the base Dispose has nothing to unsubscribe.
    /// </summary>
    protected ListEntryWithButton(string text)
    {
        Text = text;
    }

    protected ListEntryWithButton(Enum translatableValue, ITranslationProvider translationProvider)
    {
        _translationProvider = translationProvider;

        _languageChangedHandler = (o, e) => UpdateLocalization(translatableValue);

        // Sets Text once now, since the subscription only fires on later language changes.
        UpdateLocalization(translatableValue);

        _translationProvider.ExecuteOnLanguageChanged(_languageChangedHandler);
    }

    public virtual void Dispose()
    {
        _translationProvider?.StopExecutingOnLanguageChanged(_languageChangedHandler);
    }

    public override string ToString() => Text;

    private void UpdateLocalization(Enum translatableValue)
        => Text = translatableValue.GetEnumValue();
}
