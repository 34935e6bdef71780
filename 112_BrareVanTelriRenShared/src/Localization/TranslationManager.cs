/*
 * Looks up localized strings from the generated Translations resources for the current culture and
 * announces culture changes through LanguageChanged. Setting CurrentLanguage also sets the
 * resource class's Culture, so resource lookups made outside this class follow the same culture.
 */
using System;
using System.Globalization;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using BrareVan.TelriRen.Shared.Translations;

namespace BrareVan.TelriRen.Shared.Localization
{
    public class TranslationManager
    {
        public event EventHandler LanguageChanged;

        /// <summary>
        /// Starts as the process-wide default UI culture, which can be null;
        /// ResourceManager.GetString then falls back to the current thread's UI culture.
        /// </summary>
        private CultureInfo _currentLanguage = CultureInfo.DefaultThreadCurrentUICulture;

        public CultureInfo CurrentLanguage
        {
            get => _currentLanguage;
            set
            {
                // Assigning the same culture again raises no event.
                if (Equals(value, _currentLanguage))
                {
                    return;
                }

                _currentLanguage = value;
                Properties.Translations.Culture = value;

                OnLanguageChanged(NullLogger.Instance);
            }
        }

        public string Translate(string key)
        {
            return GetTranslatedText(key);
        }

        public string Translate(TranslationKeys key)
        {
            return GetTranslatedText(key.ToString());
        }

        private string GetTranslatedText(string key)
        {
            if (key is null)
            {
                return null;
            }

            var value = Properties.Translations.ResourceManager.GetString(key, CurrentLanguage);
            if (string.IsNullOrWhiteSpace(value))
            {
                // A missing or blank entry comes back wrapped in exclamation marks, e.g. "!Save!",
                // so an untranslated key is visible in the UI and not shown as empty text.
                return $"!{key}!";
            }

            return value;
        }

        private void OnLanguageChanged(ILogger logger)
        {
            LanguageChanged?.Raise(this, EventArgs.Empty, logger);
        }
    }
}
