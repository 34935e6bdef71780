using System;
using BrareVan.UI.Localization.Interfaces;

namespace BrareVan.UI.Localization;

/// <summary>
/// Runs handlers on the language changes of the process-wide translation manager.
/// </summary>
public class TranslationProvider : ITranslationProvider
{
    public void ExecuteOnLanguageChanged(EventHandler handler)
        => TranslationManagerProvider.GetSingletonManager().LanguageChanged += handler;

    public void StopExecutingOnLanguageChanged(EventHandler handler)
        => TranslationManagerProvider.GetSingletonManager().LanguageChanged -= handler;
}
