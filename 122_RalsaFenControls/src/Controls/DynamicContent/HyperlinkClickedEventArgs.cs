/*
 * Routed event data carrying the clicked link and its analytics key. DynamicTextBlock raises it as
 * its bubbling Click event, with itself as the source.
 */
namespace RalsaFen.Controls.Controls.DynamicContent
{
    using System.Windows;

    public class HyperlinkClickedEventArgs : RoutedEventArgs
    {
        public HyperlinkClickedEventArgs(string link, string analyticsKey, RoutedEvent routedEvent, object source)
         : base(routedEvent, source)
        {
            this.Link = link;
            this.AnalyticsKey = analyticsKey;
        }

        public string Link { get; }

        public string AnalyticsKey { get; }
    }
}
