/*
 * Holds one lazily created TranslationManager shared by all instances. The translation extensions,
 * the converter and the handlers all call GetSingletonManager without a provider, so readers must
 * be added to this instance.
 */
using System;
using BrareVan.UI.Localization.Interfaces;

namespace BrareVan.UI.Localization;
    
public class TranslationManagerProvider : ITranslationManagerProvider
{
    private static readonly Lazy<TranslationManager> _translationManager
        = new(() => new TranslationManager());
    
    public static TranslationManager GetSingletonManager(ITranslationManagerProvider? customProvider = null)
        => (customProvider ?? new TranslationManagerProvider()).Get();

    public TranslationManager Get()
        => _translationManager.Value;
}
