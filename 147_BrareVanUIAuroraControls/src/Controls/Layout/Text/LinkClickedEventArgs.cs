/*
 * Routed event arguments that carry a link string and an analytics key string along with the event
 * and its source.
 */
namespace BrareVan.UI.Aurora.Controls.Controls.Layout.Text;

/// <summary>
/// The routed event and source pass straight to the base RoutedEventArgs constructor.
/// </summary>
public class LinkClickedEventArgs(string link, string analyticsKey, System.Windows.RoutedEvent routedEvent, object source) : System.Windows.RoutedEventArgs(routedEvent, source)
{
    public string Link { get; } = link;

    public string AnalyticsKey { get; } = analyticsKey;
}
