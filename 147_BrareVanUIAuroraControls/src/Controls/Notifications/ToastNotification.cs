/*
 * Shows a toast with a start icon, a heading, a subheading and a free content slot, and reports
 * itself to UI Automation through NotificationAutomationPeer. On initialization it loads a
 * resource dictionary from the library's pack URI and applies the style stored there under
 * ToastNotificationStyle. This replaces the theme style found through the default style key.
 */
using System;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using BrareVan.UI.Aurora.Controls.Controls.Icons;
using BrareVan.UI.Aurora.Controls.Controls.Notifications.Accessibility;

namespace BrareVan.UI.Aurora.Controls.Controls.Notifications;

public class ToastNotification : ContentControl
{
    public static readonly DependencyProperty IconStartProperty = DependencyProperty.Register("IconStart",
        typeof(Icon), typeof(ToastNotification), new PropertyMetadata(null));

    public static readonly DependencyProperty HeadingProperty =
        DependencyProperty.Register("Heading", typeof(string), typeof(ToastNotification), new PropertyMetadata(null));

    public static readonly DependencyProperty SubHeadingProperty = DependencyProperty.Register("SubHeading",
        typeof(string), typeof(ToastNotification), new PropertyMetadata(null));

    /// <summary>
    /// Visibility defaults to Visible and does not change with SubHeading, so a null subheading
    /// still occupies its place unless it is hidden explicitly.
    /// </summary>
    public static readonly DependencyProperty SubHeadingVisibilityProperty = DependencyProperty.Register(
        "SubHeadingVisibility", typeof(Visibility), typeof(ToastNotification), new PropertyMetadata(Visibility.Visible));

    /// <summary>
    /// Holds arbitrary extra content next to the main Content.
    /// </summary>
    public static readonly DependencyProperty SlotProperty =
        DependencyProperty.Register("Slot",
            typeof(object),
            typeof(ToastNotification),
            new PropertyMetadata(null));

    private const string PathToStyle =
        "pack://application:,,,/BrareVan.UI.Aurora.Controls;component/Styles/Notifications/ToastNotification.xaml";

    private const string StyleName = "ToastNotificationStyle";

    static ToastNotification()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(ToastNotification),
            new FrameworkPropertyMetadata(typeof(ToastNotification)));
    }

    /// <summary>
    /// The peer gives the toast the notification class name and automation naming rules.
    /// </summary>
    protected override AutomationPeer OnCreateAutomationPeer()
    {
        return new NotificationAutomationPeer(this);
    }

    protected override void OnInitialized(EventArgs e)
    {
        base.OnInitialized(e);
        // A new dictionary is loaded for each instance. Assigning Style here replaces any style
        // set before initialization finished, including one set in markup.
        var resources = new ResourceDictionary { Source = new Uri(PathToStyle) };
        // If the key is missing or holds something other than a Style, the current style is kept.
        if (resources[StyleName] is Style style)
        {
            Style = style;
        }
    }

    public Icon IconStart
    {
        get => (Icon)GetValue(IconStartProperty);
        set => SetValue(IconStartProperty, value);
    }

    public string Heading
    {
        get => (string)GetValue(HeadingProperty);
        set => SetValue(HeadingProperty, value);
    }

    public string SubHeading
    {
        get => (string)GetValue(SubHeadingProperty);
        set => SetValue(SubHeadingProperty, value);
    }

    public Visibility SubHeadingVisibility
    {
        get => (Visibility)GetValue(SubHeadingVisibilityProperty);
        set => SetValue(SubHeadingVisibilityProperty, value);
    }

    public object? Slot
    {
        get => GetValue(SlotProperty);
        set => SetValue(SlotProperty, value);
    }
}
