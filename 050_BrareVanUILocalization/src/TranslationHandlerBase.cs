/*
 * Base for objects that react to language changes: the constructor registers with
 * LanguageChangedEventManager on the singleton manager, and each event delivered calls
 * OnLanguageChanged.
 */
using System;
using System.Windows;

namespace BrareVan.UI.Localization;

    public abstract class TranslationHandlerBase : IWeakEventListener, IDisposable
    {
        protected TranslationManager TranslationManager { get; }
        
        protected TranslationHandlerBase()
        {
            TranslationManager = TranslationManagerProvider.GetSingletonManager();
            // TranslationManager must be set first, because registration needs it as the event
            // source.
            LanguageChangedEventManager.AddListener(TranslationManager, this);
        }
        
        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            if (managerType != typeof(LanguageChangedEventManager))
            {
                // Returning false tells the weak event system that this event was not handled
                // here.
                return false;
            }
            
            OnLanguageChanged();
            
            return true;
        }

        public void Dispose()
        {
            LanguageChangedEventManager.RemoveListener(TranslationManager, this);
        }

        protected abstract void OnLanguageChanged();
    }
