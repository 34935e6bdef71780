/*
 * Raises a UI Automation LiveRegionChanged event for an element each time it turns visible, while
 * the attached AnnounceWhenVisible flag is true. The flag's handler subscribes to
 * IsVisibleChanged, and that queues Announce at Background priority. A private attached flag marks
 * the element while a call is pending, so a burst of visibility changes gives one announcement.
 * Announce clears the mark, then stops if the element is hidden again, if no client listens for
 * the event, or if no automation peer can be obtained.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Threading;

namespace BrareVan.UI.Aurora.Controls.Behaviors;

/// <summary>
/// Announces an element to assistive technology when it becomes visible, via the UI Automation
/// LiveRegionChanged event. A visibility change does not raise that event on its own.
/// </summary>
public static class LiveRegionBehavior
{
    public static readonly DependencyProperty AnnounceWhenVisibleProperty =
        DependencyProperty.RegisterAttached(
            "AnnounceWhenVisible",
            typeof(bool),
            typeof(LiveRegionBehavior),
            new PropertyMetadata(defaultValue: false, OnAnnounceWhenVisibleChanged));

    /// <summary>
    /// Per-element pending mark, held as an attached property so the static class keeps no
    /// per-element state of its own.
    /// </summary>
    private static readonly DependencyProperty IsAnnouncementQueuedProperty =
        DependencyProperty.RegisterAttached(
            "IsAnnouncementQueued",
            typeof(bool),
            typeof(LiveRegionBehavior),
            new PropertyMetadata(defaultValue: false));

    public static bool GetAnnounceWhenVisible(DependencyObject dependencyObject) =>
        (bool)dependencyObject.GetValue(AnnounceWhenVisibleProperty);

    public static void SetAnnounceWhenVisible(DependencyObject dependencyObject, bool value) =>
        dependencyObject.SetValue(AnnounceWhenVisibleProperty, value);

    private static void OnAnnounceWhenVisibleChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
    {
        if (dependencyObject is not FrameworkElement element)
        {
            return;
        }

        // Removed before adding, so a repeated true value leaves a single handler.
        element.IsVisibleChanged -= OnIsVisibleChanged;

        if ((bool)e.NewValue)
        {
            element.IsVisibleChanged += OnIsVisibleChanged;
        }
    }

    private static void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        if (e.NewValue is not true)
        {
            return;
        }

        var element = (FrameworkElement)sender;

        // Only one announcement is queued at a time.
        if ((bool)element.GetValue(IsAnnouncementQueuedProperty))
        {
            return;
        }

        element.SetValue(IsAnnouncementQueuedProperty, true);

        element.Dispatcher.BeginInvoke(DispatcherPriority.Background, () => Announce(element));
    }

    private static void Announce(FrameworkElement element)
    {
        // Cleared before the early returns, so a later visibility change can queue again even when
        // this call announces nothing.
        element.SetValue(IsAnnouncementQueuedProperty, false);

        if (!element.IsVisible)
        {
            return;
        }

        if (!AutomationPeer.ListenerExists(AutomationEvents.LiveRegionChanged))
        {
            return;
        }

        AutomationPeer peer = UIElementAutomationPeer.FromElement(element)
                              ?? UIElementAutomationPeer.CreatePeerForElement(element);
        if (peer is null)
        {
            return;
        }

        peer.RaiseAutomationEvent(AutomationEvents.LiveRegionChanged);
    }
}
