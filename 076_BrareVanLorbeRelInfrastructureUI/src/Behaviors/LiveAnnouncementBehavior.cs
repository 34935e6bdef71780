/*
 * Exposes an attached string property that, when set to a non-empty value on a FrameworkElement,
 * writes that text into the element's UI Automation Name. When it changes from a previous non-null
 * value, it also raises a LiveRegionChanged event so assistive tools can announce the new text.
 * The event is queued at Background dispatcher priority, so it runs after the current property
 * change has finished.
 */
using System;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Threading;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Behaviors;

public static class LiveAnnouncementBehavior
{
    public static readonly DependencyProperty AnnounceOnChangeProperty =
        DependencyProperty.RegisterAttached(
            "AnnounceOnChange",
            typeof(string),
            typeof(LiveAnnouncementBehavior),
            new PropertyMetadata(null, OnAnnounceOnChangeChanged));

    public static string GetAnnounceOnChange(DependencyObject dependencyObject) => (string)dependencyObject.GetValue(AnnounceOnChangeProperty);

    public static void SetAnnounceOnChange(DependencyObject dependencyObject, string value) => dependencyObject.SetValue(AnnounceOnChangeProperty, value);

    private static void OnAnnounceOnChangeChanged(
        DependencyObject dependencyObject,
        DependencyPropertyChangedEventArgs e)
    {
        // Null or empty values return early, so the previous automation name stays in place.
        if (dependencyObject is not FrameworkElement element ||
            e.NewValue is not string text ||
            string.IsNullOrEmpty(text))
        {
            return;
        }

        element.SetValue(AutomationProperties.NameProperty, text);

        // The first assignment, from null, only sets the name; the initial value is not announced.
        if (e.OldValue == null)
        {
            return;
        }

        element.Dispatcher.BeginInvoke(new Action(() => Announce(element)), DispatcherPriority.Background);
    }

    private static void Announce(FrameworkElement element)
    {
        // Nothing is raised for a hidden element or when no automation client listens for
        // live-region events.
        if (!element.IsVisible || !AutomationPeer.ListenerExists(AutomationEvents.LiveRegionChanged))
        {
            return;
        }

        // Reuses the element's existing peer, or creates one if none exists yet.
        var peer = UIElementAutomationPeer.FromElement(element) ?? UIElementAutomationPeer.CreatePeerForElement(element);

        peer?.RaiseAutomationEvent(AutomationEvents.LiveRegionChanged);
    }
}
