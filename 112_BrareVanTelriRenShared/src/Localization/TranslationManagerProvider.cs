/*
 * Gives out a single process-wide TranslationManager, which Lazy<T> creates thread-safely on the
 * first request. Every provider, whether passed in or new, returns that same manager, because Get
 * reads the static field.
 */
using System;

namespace BrareVan.TelriRen.Shared.Localization
{
    public class TranslationManagerProvider
    {
        private static readonly Lazy<TranslationManager> _translationManager =
            new(() => new TranslationManager());

        private TranslationManager Get()
        {
            return _translationManager.Value;
        }

        public static TranslationManager GetSingletonManager(TranslationManagerProvider customProvider = null)
        {
            return (customProvider ?? new TranslationManagerProvider()).Get();
        }
    }
}
