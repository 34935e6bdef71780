/*
 * Relays the LanguageChanged event of a TranslationManager to weak listeners through WPF's weak
 * event pattern. AddListener and RemoveListener go through the single registered manager instance.
 * WeakEventManager calls StartListening when the first listener for a source is added and
 * StopListening when the last one is removed, so the real event subscription exists only while
 * someone listens.
 */
using System;
using System.Windows;
using BrareVan.UI.Localization;

namespace LorbeRel.Application.UIServices.Localization;

public class LanguageChangedEventManager : WeakEventManager
{
    public static void AddListener(TranslationManager source, IWeakEventListener listener)
    {
        CurrentManager.ProtectedAddListener(source, listener);
    }

    public static void RemoveListener(TranslationManager source, IWeakEventListener listener)
    {
        CurrentManager.ProtectedRemoveListener(source, listener);
    }

    private void OnLanguageChanged(object sender, EventArgs e)
    {
        DeliverEvent(sender, e);
    }

    protected override void StartListening(object source)
    {
        // Sources that are not a TranslationManager are ignored, which leaves them without a
        // subscription.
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
    /// The manager is created lazily and registered with SetCurrentManager. Later calls get the
    /// same instance from GetCurrentManager instead of creating another one.
    /// </summary>
    private static LanguageChangedEventManager CurrentManager
    {
        get
        {
            var managerType = typeof(LanguageChangedEventManager);
            var currentManager = GetCurrentManager(managerType) as LanguageChangedEventManager;

            if (currentManager is not null)
            {
                return currentManager;
            }

            currentManager = new LanguageChangedEventManager();
            SetCurrentManager(managerType, currentManager);
            return currentManager;
        }
    }
}
