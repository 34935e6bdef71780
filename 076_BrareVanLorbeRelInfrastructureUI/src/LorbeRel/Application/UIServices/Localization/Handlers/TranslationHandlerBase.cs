/*
 * Base class for translation handlers. The constructor registers the handler as a weak listener on
 * the shared translation manager's language changes, so the manager does not keep the handler
 * alive. Each change is routed to the subclass's OnLanguageChanged, and Dispose unregisters the
 * handler.
 */
using System;
using System.Windows;
using System.Windows.Markup;
using BrareVan.UI.Localization;

namespace LorbeRel.Application.UIServices.Localization.Handlers;

public abstract class TranslationHandlerBase : IWeakEventListener, IDisposable
{
    protected readonly IProvideValueTarget Target;

    protected abstract void OnLanguageChanged();

    protected TranslationHandlerBase(IProvideValueTarget target)
    {
        Target = target;

        TranslationManager = TranslationManagerProvider.GetSingletonManager();

        LanguageChangedEventManager.AddListener(TranslationManager, this);
    }

    protected TranslationManager TranslationManager { get; }

    public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
    {
        // A listener can receive events from any weak event manager, so events from other managers
        // are reported as unhandled.
        if (managerType != typeof(LanguageChangedEventManager))
        {
            return false;
        }

        OnLanguageChanged();
        
        return true;
    }

    public void Dispose()
    {
        LanguageChangedEventManager.RemoveListener(TranslationManager, this);
    }
}
