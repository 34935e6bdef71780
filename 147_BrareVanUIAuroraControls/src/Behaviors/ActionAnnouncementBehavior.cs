/*
 * Lets XAML trigger a screen-reader announcement by changing an attached string. Whenever
 * AnnounceOnChange on a loaded FrameworkElement takes a new value, that value goes to
 * AutomationAnnouncer.Announce as an ActionCompleted notification, with the element's Processing
 * value and this behavior's name as the last argument. Processing has no change callback, so it
 * only takes effect when it is read at the next announcement.
 */
using System.Windows;
using System.Windows.Automation;
using BrareVan.UI.Aurora.Controls.Accessibility;

namespace BrareVan.UI.Aurora.Controls.Behaviors;

public static class ActionAnnouncementBehavior
{
    public static readonly DependencyProperty AnnounceOnChangeProperty = DependencyProperty.RegisterAttached(
        "AnnounceOnChange",
        typeof(string),
        typeof(ActionAnnouncementBehavior),
        new PropertyMetadata(null, OnAnnounceOnChangeChanged)
    );

    public static string GetAnnounceOnChange(DependencyObject dependencyObject) =>
        (string)dependencyObject.GetValue(AnnounceOnChangeProperty);

    public static void SetAnnounceOnChange(DependencyObject dependencyObject, string value) =>
        dependencyObject.SetValue(AnnounceOnChangeProperty, value);

    public static readonly DependencyProperty ProcessingProperty = DependencyProperty.RegisterAttached(
        "Processing",
        typeof(AutomationNotificationProcessing),
        typeof(ActionAnnouncementBehavior),
        new PropertyMetadata(AutomationNotificationProcessing.MostRecent)
    );

    public static AutomationNotificationProcessing GetProcessing(DependencyObject dependencyObject) =>
        (AutomationNotificationProcessing)dependencyObject.GetValue(ProcessingProperty);

    public static void SetProcessing(DependencyObject dependencyObject, AutomationNotificationProcessing value) =>
        dependencyObject.SetValue(ProcessingProperty, value);

    /// <summary>
    /// Changes on objects that are not FrameworkElements, or made before the element has loaded,
    /// are dropped rather than queued. WPF only calls this when the value actually differs, so
    /// setting the same text twice announces once.
    /// </summary>
    private static void OnAnnounceOnChangeChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
    {
        if (dependencyObject is not FrameworkElement element || element.IsLoaded is false)
        {
            return;
        }

        AutomationAnnouncer.Announce(
            element,
            (string)e.NewValue,
            AutomationNotificationKind.ActionCompleted,
            GetProcessing(element),
            $"{nameof(ActionAnnouncementBehavior)}"
        );
    }
}
