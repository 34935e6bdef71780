/*
 * Lets callers subscribe and unsubscribe handlers that run when the language changes.
 */
using System;

namespace BrareVan.UI.Localization.Interfaces;

public interface ITranslationProvider
{
    void ExecuteOnLanguageChanged(EventHandler handler);
    void StopExecutingOnLanguageChanged(EventHandler handler);
}
