/*
 * Each provider instance owns its own TranslationManager, separate from the shared singleton, and
 * returns that same manager on every call.
 */
using BrareVan.UI.Localization.Interfaces;

namespace BrareVan.UI.Localization;

public class TransientTranslationManagerProvider : ITranslationManagerProvider
{
    private readonly TranslationManager _translationManager = new();

    public TranslationManager Get()
        => _translationManager;
}
