/*
 * Central translator: readers are queried in the order they were added, and setting
 * CurrentLanguage updates the default UI culture and raises LanguageChanged for handlers.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using BrareVan.UI.Localization.Interfaces;
using BrareVan.UI.Localization.Internal;

namespace BrareVan.UI.Localization;
    
public class TranslationManager
{
    private readonly List<ITranslationReader> _translationReaders = new();
    
    public event EventHandler? LanguageChanged;

    public CultureInfo CurrentLanguage
    {
        set
        {
            // Setting the current culture again raises nothing.
            if (Equals(value, AppCultureProvider.Culture))
            {
                return;
            }
            
            AppCultureProvider.Culture = value;
            OnLanguageChanged(NullLogger.Instance);
        }
    }

    public string Translate(string key)
    {
        foreach (var reader in _translationReaders)
        {
            var value = reader.Translate(key);
            // Null, empty or whitespace results count as missing, so the next reader is tried.
            if (!string.IsNullOrWhiteSpace(value))
            {
                return value;
            }
        }

        // Missing keys are returned marked, so "Save" becomes "!Save!".
        return $"!{key}!";
    }
    
    public void AddReader(ITranslationReader provider)
    {
        _translationReaders.Add(provider);
    }
    
    private void OnLanguageChanged(ILogger logger)
        => LanguageChanged?.Raise(this, EventArgs.Empty, logger);
}
