/*
 * Weak event manager for TranslationManager.LanguageChanged. Listeners are held weakly, so
 * registered handlers can be collected without unsubscribing, and each event is passed on to their
 * ReceiveWeakEvent.
 */
using System;
using System.Windows;

namespace BrareVan.UI.Localization;

public class LanguageChangedEventManager : WeakEventManager
{
    public static void AddListener(TranslationManager source, IWeakEventListener listener)
        => CurrentManager.ProtectedAddListener(source, listener);

    public static void RemoveListener(TranslationManager source, IWeakEventListener listener)
        => CurrentManager.ProtectedRemoveListener(source, listener);

    private void OnLanguageChanged(object sender, EventArgs e)
        => DeliverEvent(sender, e);

    /// <summary>
    /// WeakEventManager calls this when a source gets its first listener; StopListening runs when
    /// the last listener goes.
    /// </summary>
    protected override void StartListening(object source)
    {
        if (source is TranslationManager manager)
        {
            manager.LanguageChanged += OnLanguageChanged;
        }
    }

    protected override void StopListening(object source)
    {
        if (source is TranslationManager manager)
        {
            manager.LanguageChanged -= OnLanguageChanged;
        }
    }

    /// <summary>
    /// Creates and registers one manager for this type on first use; later calls return the
    /// registered one.
    /// </summary>
    private static LanguageChangedEventManager CurrentManager
    {
        get
        {
            Type managerType = typeof(LanguageChangedEventManager);
            if (GetCurrentManager(managerType) is not LanguageChangedEventManager manager)
            {
                manager = new LanguageChangedEventManager();
                SetCurrentManager(managerType, manager);
            }
            return manager;
        }
    }
}
