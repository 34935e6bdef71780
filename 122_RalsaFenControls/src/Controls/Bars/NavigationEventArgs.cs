using System.Windows;
using RalsaFen.Controls.Controls.Navigation;

namespace RalsaFen.Controls.Controls.Bars;

/// <summary>
/// Represents additional data for the <see cref="NavigationBar.NavigationClick" /> event.
/// </summary>
public class NavigationEventArgs : RoutedEventArgs
{
    /// <summary>
    /// Gets the <see cref="IBreadcrumb" /> associated with the source of the click event.
    /// </summary>
    public IBreadcrumb Target { get; }

    /// <summary>
    /// Initializes a new instance of the <see cref="NavigationEventArgs" /> class.
    /// </summary>
    /// <param name="routedEvent"> Event identifier. </param>
    /// <param name="target"> Target associated with the source of the click event. </param>
    public NavigationEventArgs(RoutedEvent routedEvent, IBreadcrumb target) : base(routedEvent)
    {
        // Stored as passed, so handlers must allow for a null breadcrumb when the bar's Target was
        // never set.
        Target = target;
    }
}
